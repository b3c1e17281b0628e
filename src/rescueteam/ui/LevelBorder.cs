/*
 * Pins two side border sprites to the left and right edges of the camera view. fitToWidth must be
 * called after onCreated has found the children and again whenever the visible width changes.
 */
namespace rescueteam.ui
{
    using ni.ui;
    using ni.utils;
    using ni.utils.calc;
    using ni.game.based;
    using ni.game.based.ui;
    using UnityEngine;
    using ni.utils.str;
    using ni.ui.input;
    using ni.events;
    using ni.camera;
    using ni.game.based.animation;
    using ni.game.gameresources.events;
    using ni.game.based.timer;
    using ni.game.based.text;
    using ni.utils.math;

    public class LevelBorder : ni.ui.UIWindowBase
    {
        private MeshAnimatorObject myBorderLeft;
        private MeshAnimatorObject myBorderRight;

        protected override void onCreated()
        {
            myBorderLeft = getChildByName<MeshAnimatorObject>("BorderLeft");
            myBorderRight = getChildByName<MeshAnimatorObject>("BorderRight");
        }
       
        public void fitToWidth()
        {
            var pos = myBorderLeft.transform.localPosition;
            // Places the left border's centre half its frame width inside the camera's left edge,
            // so its outer edge lines up with the screen edge; y and z are kept.
            myBorderLeft.transform.localPosition = TransformHelper.setX(pos, CameraUtils.getMinX() + myBorderLeft.myMeshAnimator.calculateFrameAABB().size.x / 2);

            pos = myBorderRight.transform.localPosition;
            // Mirrors the left border: the right border's outer edge lines up with the camera's
            // right edge.
            myBorderRight.transform.localPosition = TransformHelper.setX(pos, CameraUtils.getMaxX() - myBorderRight.myMeshAnimator.calculateFrameAABB().size.x / 2);
        }
    }
}
