// Stand-in for the ni engine's mesh animation, written from the game's calls: names, sequences and sizes only, no art.
using System.Collections.Generic;
using UnityEngine;
using ni.game.based;
using ni.utils.str;

namespace ni.animation
{
    public class AnimationWithUVAnimationInfo
    {
        public class TrajectoryComponent
        {
            public static int typeId = 6;
            public int resets;
            public void reset() { resets++; }
        }
    }

    public static class AnimatorRegistry
    {
        public static T createFromResource<T>(Str resourceName, bool flag) where T : BaseObject
        {
            T obj = BaseObject.createObject<T>();
            (obj as ni.animation.mesh.MeshAnimator)?.setMeshName(resourceName);
            obj.setSize(1, 1);
            return obj;
        }

        public static BaseObject createFromResource(Str resourceName, bool flag1, bool flag2, bool flag3)
        {
            return createFromResource<ni.animation.mesh.MeshAnimator>(resourceName, flag1);
        }
    }
}

namespace ni.animation.mesh
{
    public enum SequenceSwitchType
    {
        Normal,
    }

    public class SequencePart
    {
        public Str mySequenceName;
        public BaseObject mySequencePart;
    }

    public class MeshAnimator : BaseObject
    {
        Str myMeshName;
        Str mySequence;
        int myFrame;
        D.Entity myEntity;
        readonly Dictionary<Str, float> myFps = new Dictionary<Str, float>();
        readonly List<SequencePart> myParts = new List<SequencePart>();

        public MeshAnimator()
        {
            name = "MeshAnimator";
        }

        public void setMeshName(Str meshName) { myMeshName = meshName; }
        public Str getMeshName() { return myMeshName; }
        public void setSequence(Str sequenceName, SequenceSwitchType switchType) { mySequence = sequenceName; }
        public Str getSequence() { return mySequence; }
        public void setSequenceFPS(Str sequenceName, float fps) { myFps[sequenceName ?? Str.Empty] = fps; }
        public float getSequenceFPS(Str sequenceName) { return myFps.TryGetValue(sequenceName ?? Str.Empty, out float fps) ? fps : 0; }
        public void setFrame(int frame) { myFrame = frame; }
        public void registerForUpdates() { }
        public BaseObject getShadow() { return null; }

        /// <summary>A click on a level entity runs its features.</summary>
        public override void click()
        {
            foreach (ni.game.logic.features.FeatureBase feature in myEntity?.descriptor?.features ?? new List<ni.game.logic.features.FeatureBase>())
            {
                feature.click(myEntity);
            }
        }
        public List<SequencePart> getParts() { return myParts; }

        /// <summary>A part is a child animator of that name.</summary>
        public MeshAnimator addPart(Str partName)
        {
            MeshAnimator part = BaseObject.createObject<MeshAnimator>(this);
            part.name = partName.String;
            part.setMeshName(partName);
            myParts.Add(new SequencePart { mySequenceName = partName, mySequencePart = part });
            return part;
        }

        public D.Entity getEntity()
        {
            if (myEntity == null)
            {
                myEntity = new D.Entity(name);
                myEntity.addComponent(MeshAnimatorDescriptor.KEY, new MeshAnimatorDescriptor(this));
                myEntity.addComponent(MeshPartsComponent.componentId, new MeshPartsComponent(this));
                myEntity.addComponent(ni.animation.AnimationWithUVAnimationInfo.TrajectoryComponent.typeId, new ni.animation.AnimationWithUVAnimationInfo.TrajectoryComponent());
            }
            return myEntity;
        }

        public float getBoundsMinX(MeshAnimatorDescriptor descriptor) { return -myWidth * System.Math.Abs(descriptor.scaleX) / 2; }
        public float getBoundsMaxX(MeshAnimatorDescriptor descriptor) { return myWidth * System.Math.Abs(descriptor.scaleX) / 2; }
        public Bounds calculateFrameAABB() { return new Bounds { size = new Vector3(myWidth, myHeight, 0) }; }
    }

    public class MeshAnimatorDescriptor
    {
        public static int KEY = 1;
        readonly MeshAnimator myOwner;
        public float scaleX = 1;
        public float transformX;

        public MeshAnimatorDescriptor(MeshAnimator owner) { myOwner = owner; }
        public void setLocalScaleX(float value) { scaleX = value; }

        /// <summary>Applies the scale and the x offset to the mesh.</summary>
        public void updateMeshVertices()
        {
            Vector3 scale = myOwner.transform.localScale;
            myOwner.transform.localScale = new Vector3(scaleX, scale.y, scale.z);
            Vector3 position = myOwner.transform.localPosition;
            myOwner.transform.localPosition = new Vector3(transformX, position.y, position.z);
        }
    }

    public class MeshPartsComponent
    {
        public static int componentId = 2;
        readonly MeshAnimator myAnimator;
        public MeshPartsComponent(MeshAnimator animator) { myAnimator = animator; }
        public MeshAnimator getMeshAnimator() { return myAnimator; }
    }
}
