// Stands in for the DragonBones Unity runtime (namespace DragonBones): the factory registers
// loaded data by name with its armature names and builds armature objects from it; an armature's
// animation keeps what it was told to play. Nothing is drawn. Members marked "stand-in only" are
// not DragonBones'.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public enum SortingMode
    {
        SortByZ,
        SortByOrder,
    }

    /// <summary>The data asset: DragonBones reads the armature names from its JSON; here the
    /// scene lists them.</summary>
    public class UnityDragonBonesData : ScriptableObject
    {
        public string dataName;
        /// <summary>Stand-in only: the armatures the data holds.</summary>
        public List<string> armatureNames = new List<string>();
    }

    /// <summary>Loaded data, as the factory keeps it.</summary>
    public class DragonBonesData
    {
        public string name;
        public readonly List<string> armatureNames = new List<string>();
    }

    public class UnityFactory
    {
        static UnityFactory _factory;

        static UnityFactory()
        {
            Host.OnReset += () => _factory = null;
        }

        public static UnityFactory factory => _factory ?? (_factory = new UnityFactory());

        readonly Dictionary<string, DragonBonesData> loaded = new Dictionary<string, DragonBonesData>();

        /// <summary>Registers the data under its dataName; data already loaded under that name is
        /// kept and returned.</summary>
        public DragonBonesData LoadData(UnityDragonBonesData data, bool isUGUI = false)
        {
            var name = data.dataName ?? string.Empty;
            if (loaded.TryGetValue(name, out var existing)) return existing;
            var result = new DragonBonesData { name = name };
            result.armatureNames.AddRange(data.armatureNames);
            loaded[name] = result;
            return result;
        }

        /// <summary>Stand-in only: the data loaded under that name, or null.</summary>
        public DragonBonesData GetDragonBonesData(string name) =>
            name != null && loaded.TryGetValue(name, out var d) ? d : null;

        /// <summary>Makes a new GameObject named after the armature, with its component. The
        /// armature is looked up in the named data, or in all loaded data when no name is given;
        /// when it is not found this logs and returns null.</summary>
        public UnityArmatureComponent BuildArmatureComponent(string armatureName, string dragonBonesName = "")
        {
            DragonBonesData found = null;
            if (!string.IsNullOrEmpty(dragonBonesName))
            {
                if (loaded.TryGetValue(dragonBonesName, out var d) && d.armatureNames.Contains(armatureName))
                    found = d;
            }
            else
            {
                foreach (var d in loaded.Values)
                    if (d.armatureNames.Contains(armatureName)) { found = d; break; }
            }
            if (found == null)
            {
                Debug.LogError("No armature data: " + armatureName + ", " + (dragonBonesName ?? string.Empty));
                return null;
            }
            var component = new GameObject(armatureName).AddComponent<UnityArmatureComponent>();
            component.armatureName = armatureName;
            return component;
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public string armatureName;

        public SortingMode sortingMode { get; set; } = SortingMode.SortByZ;
        public int sortingOrder { get; set; }

        [System.NonSerialized] Animation _animation;

        /// <summary>This armature's own animation player.</summary>
        public Animation animation
        {
            get
            {
                if (_animation == null) _animation = new Animation();
                return _animation;
            }
        }
    }

    /// <summary>What one Play started.</summary>
    public class AnimationState
    {
        public string name;
        /// <summary>How many times it plays; 0 or less: it loops.</summary>
        public int playTimes;
    }

    public class Animation
    {
        public float timeScale = 1f;

        public AnimationState lastAnimationState { get; private set; }
        public string lastAnimationName => lastAnimationState?.name;

        /// <summary>Plays the named animation playTimes times (-1: as the data says, looping
        /// here). No name replays the last animation, if any.</summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                if (lastAnimationState == null) return null;
                animationName = lastAnimationState.name;
            }
            lastAnimationState = new AnimationState { name = animationName, playTimes = playTimes };
            return lastAnimationState;
        }
    }
}
