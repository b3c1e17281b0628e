/*
 * A text tooltip whose background is loaded from a window file and stretched to fit its text.
 * initialize attaches it to an owner, stores the text and runs the base setup.
 */
namespace rescueteam.ui
{
    using ni.ui;
    using ni.utils;
    using ni.utils.calc;
    using ni.game.based;
    using ni.ui.tooltip;
    using ni.game.gameresources;
    using ni.game.based.ui;
    using UnityEngine;
    using ni.utils.str;
    using ni.ui.input;
    using ni.events;
    using ni.game.based.animation;
    using ni.game.gameresources.events;
    using ni.game.based.timer;
    using ni.game.based.text;

    public class InfoTooltip : TextTooltip
    {
        private static readonly ni.utils.str.Str strInfoTooltipPath = "Data/Windows/InfoTooltip";

        protected override BaseObject getContent()
        {
            UIWindowBaseObject window = GameServices.Windows.createAsControl<UIWindowBaseObject>(strInfoTooltipPath.String);
            window.loadFromFile(strInfoTooltipPath);

            return window;
        }

        protected override void resizeTooltip()
        {
            // Resizes only when there is text and a text object; otherwise the background keeps
            // its loaded size.
            if (!string.IsNullOrEmpty(myText) && myTextObject != null)
            {
                // Part 2 stretches by the text size minus fixed margins of 0.68 wide and 0.2 high,
                // and is clamped at 0 so small text never shrinks the background.
                getTooltipMainWindow().setPartWidth(2, Mathf.Max(0, myTextObject.getTextWidth() - 0.68f));
                getTooltipMainWindow().setPartHeight(2, Mathf.Max(0, myTextObject.getTextHeight() - 0.2f));

                applyModifications();
            }
        }

        public void initialize(string text, BaseObject owner)
        {
            // A null owner is allowed: the tooltip is just not parented, but onSetup still runs
            // with null.
            if (owner!=null)
                owner.addChild(this);

            myText = text;
            onSetup(owner);
        }
    }
}
