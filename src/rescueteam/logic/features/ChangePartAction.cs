/*
 * Configurable action that finds mesh parts of the entity's animator by name. For each match it
 * can switch the animation sequence, give it a random frame rate and show or hide the part.
 * loadFromJson fills the settings, and process applies them to every matching part. The completion
 * callback is called whether or not the action's conditions pass.
 */
using System.Collections.Generic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.utils.str;
using ni.serialization;
using ni.animation.mesh;
using ni.utils.math;

using D;
using E;
using b;

namespace rescueteam.logic.features
{
    public class ChangePartAction : ActionBase
    {
        /// <summary>
        /// When true, a part must match myPartName exactly. When false, any part whose name
        /// contains myPartName is changed.
        /// </summary>
        private bool searchFullName = true;
        

        private string myPartName;
        private bool isRandomFPS;
        private bool isShow;
        Str mySequence;

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);

            // Missing keys fall back to an empty part name and to exact matching, fixed frame rate
            // and visible parts.
            myPartName = json.getString("partName", "");
            mySequence = json.getStr("sequence");
            searchFullName = json.getBool("searchFoolName", true);
            isRandomFPS = json.getBool("randomFPS", false);
            isShow = json.getBool("show", true);
		}

		public override ActionBase createInstance()
		{
			return new ChangePartAction();
		}

        public override void process(FeatureBase feature, Entity entity, CompletionCallback complete)
        {
            base.process(feature, entity, complete);

            if (checkAllConditions(entity))
            { 
                // This expects the entity to have a MeshPartsComponent whose animator exposes the
                // part list.
                List<SequencePart> sequences = entity.getComponent<MeshPartsComponent>(MeshPartsComponent.componentId).getMeshAnimator().getParts();

                if (searchFullName)
                {
                    // The loop does not stop at the first hit, so every part with the exact name
                    // is changed.
                    for (int i = 0; i < sequences.Count; i++)
                    {
                    if (sequences[i].mySequenceName == Str.create(myPartName))
                        {
                            MeshAnimator sPart = (MeshAnimator)sequences[i].mySequencePart;
                            if (isRandomFPS)
                            {
                                // The frame rate is set for mySequence before the part switches to
                                // it, so the new sequence starts at that rate.
                                sPart.setSequenceFPS(mySequence, NIMathUtils.randomNormal(10, 20));
                            }
                            if (!Str.isNullOrEmpty(mySequence))
                            {
                                sPart.setSequence(mySequence, SequenceSwitchType.Normal);
                            }
                            sPart.setActive(isShow);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < sequences.Count; i++)
                    {
                        // Substring match on the part's name as text. One setting can therefore
                        // change a whole family of parts.
                        if (sequences[i].mySequenceName.ToString().Contains(myPartName))
                        {
                            MeshAnimator sPart = (MeshAnimator)sequences[i].mySequencePart;
                            if (isRandomFPS)
                            {
                                sPart.setSequenceFPS(mySequence, NIMathUtils.randomNormal(10, 20));
                            }
                            if (!Str.isNullOrEmpty(mySequence))
                            {
                                sPart.setSequence(mySequence, SequenceSwitchType.Normal);
                            }
                            sPart.setActive(isShow);
                        }
                    }
                }
            }

            // Called in every case so the action chain continues even when the conditions fail.
            complete();
        }
    }
}
