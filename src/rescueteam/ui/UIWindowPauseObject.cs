/*
 * Pause window. showNow marks the game as out of the level, sets the pause flag, fires
 * PauseWindowEvent(true), and opens the window with fog before registering it as a system window.
 * Continue hides the window, restores the tutorial script state, and queues
 * PauseWindowEvent(false). onHide clears the pause flag, and a level unload also triggers it.
 */
using UnityEngine;
using ni.ui;
using ni.game.based.ui;
using rescueteam.ui.extra;
using ni.game.logic.levels;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.logic;
using ni.manuscript;
using a;

namespace rescueteam.ui {
	public class UIWindowPauseObject : UIWindowBase {
		private NIButtonMesh myContinueButton;
		private NIButtonMesh myReplayButton;
		private NIButtonMesh myGuideButton;

		protected override void onCreated() {
			base.onCreated();
			
			myContinueButton = getChildByName<NIButtonMesh>("ContinueButton");
			if (myContinueButton != null) {
				myContinueButton.addListener((evt) => {
					closeWindow();
				});
			}
			
			myReplayButton = getChildByName<NIButtonMesh>("ReplayButton");

			myGuideButton = getChildByName<NIButtonMesh>("GuideButton");
			if (myGuideButton != null) {
				myGuideButton.addListener((evt) => {
					LevelObject level = LevelObject.getLevelObject();
					if (level != null) {
						LevelGuideWindow.openWindow(true).setup(level.getLevelNum());
					}
				});
			}
			// Level unload also runs onHide, so the pause flag is cleared even when the window is
			// never closed through Continue.
			GameServices.Events.registerListener<LevelUnLoadedEvent>(evt => onHide());
		}

		public override void showNow() {
			LevelManager.InLevel = false;
			GamePauseState.setPauseWindowOpened(true);

			GameServices.Events.fireEvent(new PauseWindowEvent(true));
			LogicHelper.removeDarkenFromWindow(this);
			// The window is only registered and onShow called once the fog-opening callback runs.
			GameServices.Windows.openWithFog(this, 
				() => {
					GameServices.Windows.addWindow(this, WindowType.System);
					onShow();
				}
			);
		}

		protected override void onHide() {
			base.onHide();
			if (myContinueButton != null) {
				myContinueButton.setEnabled(true);
			}
			
			GamePauseState.setPauseWindowOpened(false);
		}

		protected override void onShow() {
			base.onShow();
			if (myReplayButton != null) {
				LevelObject level = LevelObject.getLevelObject();
				if (level != null) {
					// Replay is enabled only for level numbers 1 and above; level 0 disables it.
					myReplayButton.setEnabled(level.getLevelNum() >= 1);
				}
			}
		}

		private void closeWindow() {
			hideNow();
			
			ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, OptionsWindow.lastTutorialScriptsState);
			// The closing event is queued as a zero-delay job instead of being fired inline after
			// hideNow.
			GameServices.Jobs.addJob(0,
				new JobCallback(()=>{
					GameServices.Events.fireEvent<PauseWindowEvent>(new PauseWindowEvent(false));
				}), "FirePauseWindowEventJob", false, 0
			);
		}
	}
}
