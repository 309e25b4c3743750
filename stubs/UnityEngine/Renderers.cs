// Stand-in for Unity's renderers, sprites, particles, audio and animator: nothing is drawn or heard; each holds its state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; }

        // Host-only: a blank placeholder sprite of the given size in world units.
        public Sprite(string name, float size)
        {
            this.name = name;
            bounds = new Bounds(Vector3.zero, new Vector3(size, size, 0));
        }
    }

    public class LineRenderer : Renderer
    {
        private List<Vector3> points = new List<Vector3>();

        public int positionCount
        {
            get { return points.Count; }
            set
            {
                while (points.Count < value) points.Add(Vector3.zero);
                points.RemoveRange(value, points.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => points[index] = position;

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < points.Count; i++)
                points[i] = positions[i];
        }

        public Vector3 GetPosition(int index) => points[index];
    }

    public class TrailRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public float startLifetime { get; set; }
            public Color startColor { get; set; }
        }

        public int particleCount { get; private set; }
        public bool isPlaying { get; private set; }

        public void Emit(EmitParams emitParams, int count) => particleCount += count;

        public void Play() => isPlaying = true;
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => name == state;
    }

    // With no animation controller, the triggers set are recorded and the state is the one the last trigger names.
    public class Animator : Behaviour
    {
        public List<string> triggers { get; private set; } = new List<string>();

        // Host-only: the state it is in; the host sets the entry state its controller would have.
        public string state { get; set; } = "";

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            state = char.ToUpperInvariant(name[0]) + name.Substring(1);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }
}
