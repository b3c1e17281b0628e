/*
 * Builds the evidence screen, showing which evidence items the player has found and how far the
 * collection has got. onCreated first binds one icon per evidence slot and attaches hover popups
 * to it. It then reads each slot's found state into the static evidenceFound array, swaps found
 * icons to their item mesh, and counts them. That count drives the flask icon's sequence, the
 * per-map record in the profile, the "n/total" counter and the progress bar. One static
 * MapInfoPopup is shared by every instance, and the hover handlers read evidenceFound when they
 * fire.
 */
namespace rescueteam.ui
{
    using System.Collections.Generic;
    using ni.ui;
    using ni.ui.input;
    using ni.game.based;
    using ni.events;
    using UnityEngine;
    using ni.game.based.text;
    using ni.game.based.ui;
    using ni.game.logic;
    using rescueteam.logic;

    public class EvidenceWindow : ni.ui.UIWindowBase
    {
        /// <summary>
        /// One icon per evidence slot, indexed by evidence number and filled in onCreated from
        /// children named "evidence0", "evidence1", and so on.
        /// </summary>
        private readonly MeshAnimatorObject[] myEvidences = new MeshAnimatorObject[TabSettings.getEvidenceCount()];
        /// <summary>
        /// Static, so the hover delegates and every window instance read the state from the most
        /// recent onCreated.
        /// </summary>
        private static bool[] evidenceFound = new bool[TabSettings.getEvidenceCount()];

        private static readonly ni.utils.str.Str str_thingLocked = "gmstandartsectwoitm0";

        /// <summary>
        /// Indexed by evidence number, so it needs at least getEvidenceCount() entries or
        /// showEvidence throws.
        /// </summary>
        private static List<ni.utils.str.Str> thingNames = new List<ni.utils.str.Str>
        {
            "gmstandartsectwoitm1",
            "gmstandartsectwoitm2",
            "gmstandartsectwoitm3",
            "gmstandartsectwoitm4",
            "gmstandartsectwoitm5",
            "gmstandartsectwoitm6"
        };
        
        private Multiline myTextBarMultiline;
        private TextObjectTMP myInfoText;
        private TextObjectTMP myEvidencesCounterText;
        private NIProgressbarMesh myEvidencesProgress;
        /** static popup to prevent objects having more than on popups */
        protected static MapInfoPopup myEvidenceInfoPopup;

        protected override void onCreated()
        {
            base.onCreated();

            // Popups are attached to every slot, found or not, because the hover text depends on
            // evidenceFound at the moment of hovering.
            for (int i = 0; i < TabSettings.getEvidenceCount(); i++)
            {
                var evidenceIcon = getChildByName<MeshAnimatorObject>("evidence" + i);
                myEvidences[i] = evidenceIcon;
                setupPopup(evidenceIcon, i);
            }

            if (myEvidenceInfoPopup == null)
            {
                myEvidenceInfoPopup = MapInfoPopup.createObject<MapInfoPopup>();
                myEvidenceInfoPopup.initialize(TabSettings.getPopupInfoWidth(), TabSettings.getPopupInfoHeight(), 0.25f);
                GameServices.registerSystemObject(myEvidenceInfoPopup);
            }

            // Hidden immediately on every open, and again when the window is destroyed, so a popup
            // left open by an earlier window never shows over this one.
            myEvidenceInfoPopup.hidePopup(true);

            addDestroyHandler(() => { myEvidenceInfoPopup.hidePopup(true); });

            myTextBarMultiline = getChildByName<Multiline>("TextBarMultiline");
            myInfoText = getChildByName<TextObjectTMP>("InfoText");

            setLogoPosition();
            RescueTeamUIHelper.setBottomPanelPositionAndSize(myTextBarMultiline, myInfoText);
            setBackButtonPosition();

            // Counts the slots that are found; the counter, progress bar, flask icon and profile
            // record all depend on this number.
            var fragmentsCount = 0;
            for (int i = 0; i < TabSettings.getEvidenceCount(); i++)
            {
                // The slot index is passed as a string key.
                evidenceFound[i] = RescueTeamLogicHelper.isEvidenceFound(i.ToString());
                if (evidenceFound[i])
                {
                    showEvidence(i);
                    fragmentsCount++;
                }
            }
            
            var colbIcon = getChildByName<MeshAnimatorObject>("ColbIcon");
            if (colbIcon != null)
            {
                // Uses integer division. With 6 slots: 6 found gives str_work2, 3 to 5 found give
                // str_work1, and 0 to 2 leave the sequence unchanged.
                if (fragmentsCount == TabSettings.getEvidenceCount())
                {
                    colbIcon.setSequence(SystemStrings.str_work2);
                }
                else if (fragmentsCount >= TabSettings.getEvidenceCount() / 2)
                {
                    colbIcon.setSequence(SystemStrings.str_work1);
                }
            }
            

            var currentMapString = GameServices.getCurrentMapString().String;
            // Keeps the highest count ever reached on this map. Only a new record writes the value
            // and resets "achiev_recieved" to false; a lower or equal count leaves both keys
            // alone.
            if (GameServices.Profiles.getInt(currentMapString + "_EVIDENCE_COUNT") < fragmentsCount)
            {
                GameServices.Profiles.setValue(currentMapString + "_EVIDENCE_COUNT", fragmentsCount);
                GameServices.Profiles.setValue("achiev_recieved", false);
            }
            
            myEvidencesCounterText = getChildByName<TextObjectTMP>("evidenceCounterText");
            if (myEvidencesCounterText != null)
            {
                myEvidencesCounterText.setTextAsIs(fragmentsCount + "/" + TabSettings.getEvidenceCount());
            }

            myEvidencesProgress = getChildByName<NIProgressbarMesh>("evidencesProgress");
            if (myEvidencesProgress != null)
            {
                // The float cast keeps the fraction; for example, 3 of 6 gives 0.5 rather than
                // integer 0.
                myEvidencesProgress.setValue(((float) fragmentsCount) / TabSettings.getEvidenceCount());
            }
        }

        /// <summary>
        /// Binds hover behaviour to one slot. The index is captured by the lambdas, so each icon
        /// always shows the text for its own slot.
        /// </summary>
        private void setupPopup(MeshAnimatorObject evidenceIcon, int index)
        {
            evidenceIcon.addOnHoverEnterDelegate(() =>
            {
                // Hides any popup another icon left showing before the text is swapped.
                myEvidenceInfoPopup.hidePopup(true);
                if (evidenceFound[index])
                {
                    // The title key is built from the slot index, so slot 2 asks for
                    // "%evidence_title2%".
                    myEvidenceInfoPopup.setTexts("%evidence_title" + index + "%", "", "");
                }
                else
                {
                    myEvidenceInfoPopup.setTexts("%evidence_not_found%", "", "");
                }
                var pos = evidenceIcon.transform.position;
                // Shows the popup one unit above the icon and two units nearer on z, so it sits
                // above the icon and in front of it.
                myEvidenceInfoPopup.showPopup(new Vector3(pos.x, pos.y + 1f, pos.z - 2f));
            });
            evidenceIcon.addOnHoverLeaveDelegate(() => { myEvidenceInfoPopup.hidePopup(false); });
        }

        private void showEvidence(int index)
        {
            // Assumes myEvidences is already filled, which is why onCreated calls this only after
            // the binding loop.
            var evidenceObj = myEvidences[index];
            evidenceObj.setMesh(getEvidenceIcon(index));
            evidenceObj.applyConfig();
        }

        private ni.utils.str.Str getEvidenceIcon(int index)
        {
            return thingNames[index];
        }

        /// <summary>
        /// Reapplies the bottom panel and back button layout after a resize. The logo is placed
        /// only in onCreated.
        /// </summary>
        protected override void onChangeScreenSize(ScreenSizeChangedEvent evt)
        {
            base.onChangeScreenSize(evt);
            RescueTeamUIHelper.setBottomPanelPositionAndSize(myTextBarMultiline, myInfoText);
            setBackButtonPosition();
        }

        protected override void setBackButtonPosition()
        {
            RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
        }
        
        protected override void setLogoPosition()
        {
            // On 4:3 or narrower screens the logo is hidden and is not positioned.
            if (ni.camera.CameraUtils.isCurrentAspect_4x3_OrLess())
            {
                myLogo.setActive(false);
                return;
            }

            myLogo.setActive(true);
            RescueTeamUIHelper.setSmallLogoPosition(myLogo);
        }
    }
}
