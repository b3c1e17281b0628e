/*
 * Implements a script action that, when processed, adds highlight circles to the entity and
 * completes straight away. The colour, count and stop-on-click flag come from the action's JSON.
 * The count falls back to the UI helper's maximum when absent.
 */
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.utils.str;
using ni.serialization;
using rescueteam.ui;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action "circlesEffect": starts the highlight circles on the entity (green when no
    /// colour is given), then completes at once.
    /// </summary>
    public class CirclesEffectAction : ActionBase
    {
        Str myColor;
        /// <summary>
        /// This default holds for instances that never load JSON, such as a fresh one from
        /// createInstance.
        /// </summary>
        int myCount = RescueTeamUIHelper.maxCirclesCount;
        bool myStopOnClick;

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myColor = json.getStr("color");
            myCount = json.getInt("count", RescueTeamUIHelper.maxCirclesCount);
            myStopOnClick = json.getBool("stopOnClick", false);
        }

        public override ActionBase createInstance()
        {
            return new CirclesEffectAction();
        }

        /// <summary>
        /// The base runs first, then the circles are added, and complete is called synchronously,
        /// so the next action never waits on the effect.
        /// </summary>
        public override void process(FeatureBase feature, D.Entity entity, CompletionCallback complete)
        {
            base.process(feature, entity, complete);
            RescueTeamUIHelper.addCirclesEffect(entity, myColor, myCount, myStopOnClick);
            complete();
        }
    }
}
