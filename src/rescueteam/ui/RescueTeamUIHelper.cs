/*
 * Static UI helpers for two jobs: placing logos, buttons and the bottom panel relative to the
 * camera's horizontal edges, and a pooled "circles" highlight effect on an entity.
 * addCirclesEffect starts one circle at once and, for larger counts, a repeating job stored on the
 * entity's blackboard, which removeCirclesEffect later finds and cancels. Each circle comes from a
 * per-color stack via getCircleFromPool, is parented under the entity's mesh animator, and is
 * tweened in scale, depth and alpha. When its fade ends, freeCircle parks it under an inactive
 * holder and pushes it back onto its color's stack. myUsedCircles tracks circles handed out, so a
 * level unload can return them all to the pools.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ni.camera;
using ni.utils.str;
using ni.utils.math;

using ni.events;
using ni.utils;
using ni.game.based;
using ni.game.based.ui;
using ni.animation;
using ni.animation.mesh;
using ni.game.logic;
using rescueteam.logic;
using ni.ui;
using ni.ui.extra;
using ni.game.logic.levels;
using ni.game.achievements;
using ni.game.achievements.triggers;

using ni.pf.trees;

using ni.game.based.text;
using D;

namespace rescueteam.ui {
	public static class RescueTeamUIHelper {
		
		/// <summary>
		/// Aligns the logo's left edge with the camera's left edge: the X is min X plus half the
		/// logo's bounds width, passed through roundXdigits with 2, while Y and Z are kept.
		/// </summary>
		public static void	setLogoPosition(MeshAnimatorObject logo) {
			if (logo != null) {
				Vector3 pos = logo.transform.localPosition;
				logo.transform.localPosition = new Vector3(NIMathUtils.roundXdigits(
					CameraUtils.getMinX() + logo.getBoundsSize().x / 2, 2), pos.y, pos.z);
			}
		}

		/// <summary>
		/// Unlike setLogoPosition, this uses a fixed 2.38 offset from the left edge and ignores the
		/// logo's bounds.
		/// </summary>
		public static void	setSmallLogoPosition(MeshAnimatorObject logo) {
			if (logo != null) {
				Vector3 pos = logo.transform.localPosition;
				logo.transform.localPosition = new Vector3(NIMathUtils.roundXdigits(
					CameraUtils.getMinX() + 2.38f, 2), pos.y, pos.z);
			}
		}

		/// <summary>
		/// Does nothing unless both objects are given; a negative minPartWidth means "derive it
		/// from the 16:9 camera width".
		/// </summary>
		public static void setBottomPanelPositionAndSize(Multiline backgroundMultiline, TextObjectTMP infoText, float minPartWidth = -1) {
			if (backgroundMultiline != null && infoText != null) {
				// дефолтный размер верхней и нижней плашек - от -8.32 до 8.32, при необходимости - растянется
				if (minPartWidth < 0) {
					// For example, a 16:9 max X of 10 gives (10 - 8.32) * 2 = 3.36; when the
					// camera is no wider than 8.32 the result clamps to 0.
					minPartWidth = Math.Max((CameraUtils.getMaxX16x9() - 8.32f) * 2, 0);
				}
				// Part 2 grows with the text: a text width of 9 gives 9 - 5.6 = 3.4, which beats a
				// 3.36 minimum.
				float size = Math.Max(infoText.getTextWidth() - 5.6f, minPartWidth);
				backgroundMultiline.setPartWidth(2, size);
				backgroundMultiline.applyModifications();
				
				// The window width is read after applyModifications, so it reflects the new part
				// size; both shifts are relative to the current positions rather than absolute.
				backgroundMultiline.transform.position -= backgroundMultiline.getWindowWidth() / 2 * Vector3.right;
				infoText.transform.localPosition += backgroundMultiline.getWindowWidth() / 2 * Vector3.right;
			}
		}

		/// <summary>
		/// Places the button 1.6 units in from the camera's left edge, keeping Y and Z.
		/// </summary>
		public static void	setLeftBottomButtonPosition(NIButtonMesh button) {
			if (button != null) {
				Vector3 pos = button.transform.localPosition;
				button.transform.localPosition = new Vector3(NIMathUtils.roundXdigits(
					CameraUtils.getMinX() + 1.6f, 2), pos.y, pos.z);
			}
		}	
		
		/// <summary>
		/// Mirror of setLeftBottomButtonPosition, 1.6 units in from the right edge.
		/// </summary>
		public static void	setRightBottomButtonPosition(NIButtonMesh button) {
			if (button != null) {
				Vector3 pos = button.transform.localPosition;
				button.transform.localPosition = new Vector3(NIMathUtils.roundXdigits(
					CameraUtils.getMaxX() - 1.6f, 2), pos.y, pos.z);
			}
		}

		private	static readonly Dictionary<Str, Str>	customIconsDictionary = new Dictionary<Str, Str>();
		/// <summary>
		/// Resolution order is an explicit dictionary entry first, then the "sourcesicolarge" to
		/// "sourcesico" rewrite (so "sourcesicolarge5" becomes "sourcesico5"), and otherwise the
		/// name unchanged.
		/// </summary>
		public static Str	getCustomSmallIconName(Str iconName) {
			if (customIconsDictionary.ContainsKey(iconName)) {
				return customIconsDictionary[iconName];
			}
			if (iconName.String.StartsWith("sourcesicolarge")) {
				return Str.create(iconName.String.Replace("sourcesicolarge", "sourcesico"));
			}
			return iconName;
		}

		private	static readonly	Str	str_otherCirclesRunnerJob = Str.create("otherCirclesRunnerJob");
		/// <summary>
		/// Only cancels the repeating job, so circles already on screen still finish their own fade
		/// and return to the pool.
		/// </summary>
		public static void	removeCirclesEffect(Entity entity) {
			RunnerJob runner = (RunnerJob)EntityUtils.getObjectFromBlackboard(entity, str_otherCirclesRunnerJob);
			if (runner != null) {
				GameServices.Jobs.removeJob(runner);
			}
		}
		
		// circlesCount - количество кружочков - 100500 чтоб наверняка, в месте с удалением их через временные промежутки
		private static readonly Vector3	circlePosition = new Vector3(0, 0, 0.0003f);
		
		private static readonly Str	str_resourceRed = Str.create("highlight2");
		private static readonly Str	str_resourceGreen = Str.create("highlight1");
		private static readonly Str str_resourceBlue = Str.create("highlightblue");
		public const int 			maxCirclesCount = 100500;
		
		/// <summary>
		/// circlesCount counts circles in total: 3 gives one immediate circle plus a repeating job
		/// passed a count of 2, while 1 creates no repeating job and stores nothing on the
		/// blackboard.
		/// </summary>
		public static void	addCirclesEffect(Entity entity, Str circlesColor = null, int circlesCount = maxCirclesCount, bool stopOnClick = false) {
			if (circlesColor == null) {
				circlesColor = SystemStrings.str_green;
			}

			removeCirclesEffect(entity);
			
			//уничтожим добавленные ранее круги - если вдруг
			
			MeshPartsComponent meshParts = entity.getComponent<MeshPartsComponent>(MeshPartsComponent.componentId);
			
			// The mesh animator is fetched inside each callback when it runs rather than captured
			// once.
			GameServices.Jobs.addJob(0, new JobCallback(()=>{
				_runCircle(meshParts.getMeshAnimator(), circlesColor);
			}), "FirstCircleRunnerJob", false, 0);
			if (circlesCount > 1) {
				const int circleDelay = 800; // как часто добавлять новый круг (круги накладываются и отбрасываются)
				RunnerJob circleRunner = GameServices.Jobs.addJob(circleDelay, new JobCallback(()=>{
					_runCircle(meshParts.getMeshAnimator(), circlesColor);
				}), "OtherCirclesRunnerJob", true, circlesCount - 1);
				
				// Stored so removeCirclesEffect, including the click handler below, can find and
				// cancel this runner.
				EntityUtils.setBlackboardValue(entity, str_otherCirclesRunnerJob, circleRunner);
			}
			
			if(stopOnClick) {
				// Declared before the lambda so the handler can reach its own holder and
				// unregister itself after the first click.
				IListenerHolder mouseClickListener = null;
				GameServices.Jobs.addJob(1000, new JobCallback(()=>{
					mouseClickListener = GameServices.Events.registerListener<MouseClickEvent>(evt=>{
						mouseClickListener.unlisten();
						removeCirclesEffect(entity);
					});
				}), "addRemoveSelectorsListener", false, 0);
			}
			
			// Registered once for the whole class because the field is static, and it stays
			// registered across levels.
			if(myLevelUnloadedListener == null) { //зарегистрируемся на изменение уровня
				myLevelUnloadedListener = GameServices.Events.registerListener<LevelUnLoadedEvent>(evt=>{
					for(int i=0; i < myUsedCircles.Count; i++) {
						// Passing false keeps freeCircle from removing entries while this loop
						// indexes the list; the list is cleared in one step afterwards.
						freeCircle(myUsedCircles[i], false);
					}
					myUsedCircles.Clear();
				});
			}
		}
		
		private static void	_runCircle(BaseObject parent, Str circlesColor) {
			MeshAnimator circle = getCircleFromPool(circlesColor);
			
			parent.addChild(circle, circlePosition);
			
			// Scale and alpha are reset because a circle reused from the pool still carries the
			// end state of its last run, faded to 0.
			circle.transform.localScale = defaultCircleScale;
			circle.rendererHolder.setAlpha(1f);
			circle.rendererHolder.updateShader();
			
			TweenManager.startTween(TweenFactory.scaleIn(circle.transform, 0.3f, 2.4f, true, 3f));
			
			// в то же время меняем глубину, чтобы кружок появился из "глубины"
			TweenManager.startTween(new FloatTween(3f, 0f, 0.001f, EasingCurves.easeLinearity, (value) => {
				// The tween runs 0 to 0.001 over 3 s, and TransformHelper2 receives
				// circlePosition.z plus that value.
				circle.transform.localPosition = TransformHelper.TransformHelper2(circle.transform.localPosition, circlePosition.z+(float)value);
			}, true));

			//плавно даём исчезнуть
			Tween alphaTween = TweenFactory.tweenAlpha(circle.rendererHolder, true, 1, 0, 0.7f);
			alphaTween.setEndListener(()=>{
				freeCircle(circle);
			});
			
			// The fade starts 2300 ms after the circle appears, and its end listener returns the
			// circle to the pool.
			GameServices.Jobs.addJob(2300, new JobCallback(()=>{
				TweenManager.startTween(alphaTween);
			}), "AlphaTweenRunnerJob", false, 0);
		}

		/// <summary>
		/// Both branches record the circle in myUsedCircles; only a new circle is built from the
		/// color's resource and given its idle sequence.
		/// </summary>
		private static MeshAnimator	getCircleFromPool(Str circlesColor) {
			Stack<MeshAnimator> pool = getCirclesStack(circlesColor);
			
			MeshAnimator circle;
			if(pool.Count == 0) {
				circle = (MeshAnimator)AnimatorRegistry.createFromResource(getCirclesResourceName(circlesColor), true, false, false);
				circle.setSequence(SystemStrings.str_idle0, SequenceSwitchType.Normal);
				// The name encodes the color, and freeCircle relies on it; it must match a case in
				// getColorByCircleName.
				circle.name = "circle_"+circlesColor;
				circle.transform.localScale = defaultCircleScale;

				myUsedCircles.Add(circle);
				return circle;
			}
			
			circle = pool.Pop();
			myUsedCircles.Add(circle);
			return circle;
		}

		private static void	freeCircle(MeshAnimator circle, bool removeFromUsedCirclesList = true) {
			// The holder is created lazily and kept inactive, so parking a circle under it hides
			// the circle.
			if(myCirclesHolder == null) {
				myCirclesHolder = BaseObject.createObject<BaseObject>(null);
				myCirclesHolder.name = "CirclesHolder";
				GameServices.addObject(myCirclesHolder);
				myCirclesHolder.setActive(false);
			}
			
			myCirclesHolder.addChild(circle, Vector3.zero);
			// A name that matches no case maps to Str.Empty, so that circle lands in a stack no
			// red, green or blue request ever reads.
			getCirclesStack(getColorByCircleName(circle.name)).Push(circle);
			
			if(removeFromUsedCirclesList) {
				myUsedCircles.Remove(circle);
			}
		}
		
		/// <summary>
		/// Y is half of X and Z, which flattens the circle into an ellipse before the scale tween.
		/// </summary>
		private static readonly Vector3 defaultCircleScale = new Vector3(1, 0.5f, 1);
		
		private static readonly List<MeshAnimator> myUsedCircles = new List<MeshAnimator>();
		
		private static BaseObject myCirclesHolder;
		private static IListenerHolder myLevelUnloadedListener;

		private static readonly PoolMap<Str, Stack<MeshAnimator>> myCirclesPool = new PoolMap<Str, Stack<MeshAnimator>>();
		
		/// <summary>
		/// Creates and stores an empty stack on the first request for a color.
		/// </summary>
		private static Stack<MeshAnimator> getCirclesStack(Str color) {
			Stack<MeshAnimator> pool = myCirclesPool.get(color);
			if(pool == null) {
				pool = new Stack<MeshAnimator>();
				myCirclesPool.put(color, pool);
			}
			return pool;
		}
		
		/// <summary>
		/// Red and blue have their own resources; any other color, green included, falls back to
		/// the green resource.
		/// </summary>
		private static Str getCirclesResourceName(Str color) {
			if(color == SystemStrings.str_red) {
				return str_resourceRed;
			}
			if(color == SystemStrings.str_blue) {
				return str_resourceBlue;
			}
			return str_resourceGreen;
		}

		private static Str	getColorByCircleName(string name) {
			switch (name) {
				case "circle_red":
					return SystemStrings.str_red;
				case "circle_blue":
					return SystemStrings.str_blue;
				case "circle_green":
					return SystemStrings.str_green;
				default:
					return Str.Empty;
			}
		}
	}
}
