/*
 * Shows a tutorial hint as an avatar face with an optional speech popup, placed near a target
 * point. setup adds the avatar and, if there is text, opens a FaceTutorialPopup sized to that
 * text, tilts it and fades it in above the avatar. The box is then moved from the target toward
 * the screen corner farthest from it and clamped so it stays fully on screen.
 */
namespace rescueteam.ui
{
    using ni.ui;
    using ni.utils;
    using ni.utils.calc;
    using ni.game.based;
    using ni.game.gameresources;
    using ni.game.based.ui;
    using UnityEngine;
    using ni.utils.str;
    using ni.ui.input;
    using ni.events;
    using ni.game.based.animation;
    using ni.game.gameresources.events;
    using ni.game.tutorial;
    using rescueteam.logic;
    using ni.game.based.text;
    using ni.utils.math;
    using ni.camera;

    public class FaceTutorialBox : BaseTutorialWindow
    {
        private static readonly Str str_DataWindows_FaceTutorialPopup = "Data/Windows/FaceTutorialPopup";

        protected override BaseObject getContent()
        {
            MeshAnimatorObject avatar = BaseObject.createObject<MeshAnimatorObject>();
            avatar.setMesh("gamemapava0");

            avatar.name = "TooltipMainWindow";
            return avatar;
        }
        
        /// <summary>
        /// The popup is opened only when myText is non-empty; otherwise only the avatar is shown.
        /// </summary>
        public override void setup(BaseObject tooltipOwner)
        {
            var avatar = getContent();
            addChild(avatar);

            if (!string.IsNullOrEmpty(myText))
            {
                FaceTutorialPopup popup = GameServices.Windows.openWindow<FaceTutorialPopup>(str_DataWindows_FaceTutorialPopup, WindowType.Tooltip);

                // The 10 degree tilt is set on both the Unity transform and the
                // TransformDataComponent, so the two agree and nothing is rebuilt.
                popup.transform.localRotation = Quaternion.Euler(0, 0, 10);
                popup.TransformDataComponent.localRotation = true;
                popup.TransformDataComponent.setRotationWithoutRebuilding(10f);

                popup.setText(myText);
                // Calls getSize after setText, because setText resizes the background; the popup
                // sits 0.7 units plus its own height above the avatar.
                avatar.addChild(popup, new Vector3(0, 0.7f + popup.getSize().y, -0.1f));

                var tween = TweenFactory.createTween_alpha_show_aqua(popup, false);
                TweenManager.registerTween(tween);
                // The fade tween is destroyed together with the popup, so it never outlives the
                // object it animates.
                popup.addDestroyHandler(() => { tween.destroy(false); });
            }
            
            setFacePosition();
        }

        /// <summary>
        /// Returns the camera corner farthest from target, compared by squared distance so no
        /// square root is needed. For example, with x from -5 to 5, y from -3 to 3 and target (4,
        /// 2), it returns (-5, -3). On ties the earlier corner in the array wins.
        /// </summary>
        public override Vector2 getOutermostPoint(Vector2 target)
        {
            var points = new Vector2[]
            {
                new Vector2(CameraUtils.getMinX(), CameraUtils.getMinY()),
                new Vector2(CameraUtils.getMinX(), CameraUtils.getMaxY()),
                new Vector2(CameraUtils.getMaxX(), CameraUtils.getMinY()),
                new Vector2(CameraUtils.getMaxX(), CameraUtils.getMaxY())
            };

            var outermostPoint = points[0];
            float maxDistance = 0;
            for (int i = 0; i < points.Length; i++)
            {
                var currentDistance = (target - points[i]).sqrMagnitude;
                if (currentDistance > maxDistance)
                {
                    maxDistance = currentDistance;
                    outermostPoint = points[i];
                }
            }

            return outermostPoint;
        }

        private void setFacePosition()
        {
            var outermostPoint = getOutermostPoint(myTargetPosition);
            // Moves myTargetToBoxDistance from the target toward the farthest corner, which is
            // where there is the most free space. If the target equals that corner, the normalized
            // direction is zero and the box is placed at the target.
            var closestPosition = myTargetPosition + (outermostPoint - myTargetPosition).normalized * myTargetToBoxDistance;
            setBoxPosition(closestPosition.x, closestPosition.y);
        }

        public override void setBoxPosition(float x, float y)
        {
            // Clamps the box centre so the whole window stays inside the camera bounds.
            x = Mathf.Clamp(x, CameraUtils.getMinX() + getWindowWidth() / 2, CameraUtils.getMaxX() - getWindowWidth() / 2);
            y = Mathf.Clamp(y, CameraUtils.getMinY() + getWindowHeight() / 2, CameraUtils.getMaxY() - getWindowHeight() / 2);

            var lastPosition = transform.position;
            // Turns the clamped centre into the top-left corner (left by half the width, up by
            // half the height), rounds to two decimals and keeps the current z.
            transform.position = new Vector3(NIMathUtils.roundXdigits(x - getWindowWidth() / 2, 2), NIMathUtils.roundXdigits(y + getWindowHeight() / 2, 2), lastPosition.z);
        }
    }
}
