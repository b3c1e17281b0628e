/*
 * A speech bubble whose stretchable background grows to fit its text. setText sets the text and
 * then recomputes the background part sizes and the text position, so getSize is only correct
 * after setText.
 */
namespace rescueteam.ui
{
    using ni.ui;
    using ni.ui.input;
    using ni.game.based;
    using ni.events;
    using UnityEngine;
    using ni.game.based.text;
    using ni.utils.str;
    using ni.utils.math;
    using ni.ui.tooltip;

    public class FaceTutorialPopup : ni.ui.UIWindowBase
    {
        private Multiline myMultilineBack;
        private TextObjectTMP myText;

        protected override void onCreated()
        {
            base.onCreated();

            myMultilineBack = getChildByName<Multiline>("MultilineBack");

            myText = getChildByName<TextObjectTMP>("Text");
        }

        public void setText(string text)
        {
            myText.setText(text);
            setBackSizeAndTextPosition();
        }

        public Vector2 getSize()
        {
            return new Vector2(myMultilineBack.getWindowWidth(), myMultilineBack.getWindowHeight());
        }

        private void setBackSizeAndTextPosition()
        {
            // Grows the middle part (index 2) by the amount the text exceeds 1.9 units of width.
            // The value is clamped at 0, so short text keeps the minimum bubble size.
            float partWidth = Mathf.Max(0, myText.getTextWidth() - 1.9f);
            myMultilineBack.setPartWidth(2, partWidth);

            float partHeight = Mathf.Max(0, myText.getTextHeight() - 1);
            myMultilineBack.setPartHeight(2, partHeight);

            // Applies the new part sizes before reading the window size below; the centring relies
            // on the updated size.
            myMultilineBack.applyModifications();

            //sets position
            var posX = myMultilineBack.getWindowWidth() / 2;
            // Sets both the transform and the TransformDataComponent so the stored position
            // matches the visible one. The text is centred horizontally and placed 0.22 above the
            // bottom of the bubble.
            myText.transform.localPosition = TransformHelper.setX(myText.transform.localPosition, posX);
            myText.TransformDataComponent.positionWithoutRebuilding_x = posX;

            var posY = -myMultilineBack.getWindowHeight() / 2 + 0.22f;
            myText.transform.localPosition = TransformHelper.setY(myText.transform.localPosition, posY);
            myText.TransformDataComponent.positionWithoutRebuilding_y = posY;
        }
    }
}
