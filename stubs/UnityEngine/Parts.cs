// A plain stand-in for the Unity engine, written from what src/ calls: the parts that only hold
// values here. There is no renderer, animation or sound; the start's `show` prints what they hold.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }

    // A named blank placeholder: there is no art.
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    // Keeps the parameters that scripts set; no state machine runs.
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly HashSet<string> triggers = new HashSet<string>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();

        public static int StringToHash(string name)
        {
            var hash = 17;
            foreach (var c in name) hash = hash * 31 + c;
            return hash;
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true, loop = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        float fill = 1;

        // Kept within 0..1, so repeated subtraction stops at exactly 0.
        public float fillAmount
        {
            get => fill;
            set => fill = System.Math.Clamp(value, 0, 1);
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
