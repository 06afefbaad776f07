// Stands in for Unity's plain engine components that the game reads or drives: Animator,
// AudioSource and AudioClip, ParticleSystem, Renderer with TrailRenderer and SpriteRenderer,
// MeshFilter and Mesh, and Sprite. Nothing is drawn or heard; each keeps what it was told so the
// game (and the tests) can read it back. Members marked "stand-in only" are not Unity's. Run-time
// state is [NonSerialized], so Instantiate gives a copy a fresh one, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Unity's Animator without a controller asset: parameters are kept as set, and the
    /// current state is the one last entered with Play (the host enters states, as clips would).</summary>
    public class Animator : Behaviour
    {
        /// <summary>Stand-in only: every parameter set so far (bool, float, int; a trigger is a bool
        /// that stays set until ResetTrigger, as no transition consumes it).</summary>
        [NonSerialized] public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
        /// <summary>Stand-in only: every SetTrigger call, in order.</summary>
        [NonSerialized] public readonly List<string> Triggers = new List<string>();

        [NonSerialized] readonly Dictionary<int, string> states = new Dictionary<int, string>();

        public float speed = 1f;

        public void SetTrigger(string name) { Parameters[name] = true; Triggers.Add(name); }
        public void ResetTrigger(string name) { Parameters[name] = false; }
        public void SetBool(string name, bool value) { Parameters[name] = value; }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public void SetInteger(string name, int value) { Parameters[name] = value; }

        public bool GetBool(string name) => Parameters.TryGetValue(name, out var v) && v is bool b && b;
        public float GetFloat(string name) => Parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public int GetInteger(string name) => Parameters.TryGetValue(name, out var v) && v is int i ? i : 0;

        /// <summary>Enters the named state on the layer (-1: the base layer).</summary>
        public void Play(string stateName, int layer = -1)
        {
            states[layer < 0 ? 0 : layer] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            states.TryGetValue(layerIndex, out var state);
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) { this.state = state; }

        /// <summary>True for the state's name or its full path on the base layer.</summary>
        public bool IsName(string name) =>
            state != null && (name == state || name == "Base Layer." + state);
    }

    public class AudioClip : Object
    {
        /// <summary>Stand-in only: a silent clip with the given name (Unity loads clips as assets).</summary>
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>Unity's AudioSource: plays nothing, keeps what it was told.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;

        float _volume = 1f;
        [NonSerialized] bool playing;

        /// <summary>Between 0 and 1, as Unity clamps it.</summary>
        public float volume
        {
            get => _volume;
            set => _volume = value < 0f ? 0f : value > 1f ? 1f : value;
        }

        /// <summary>True from Play (with a clip) until Stop or until the source is disabled.</summary>
        public bool isPlaying => playing;

        /// <summary>Stand-in only: the clip and volume scale of the last PlayOneShot.</summary>
        [field: NonSerialized] public AudioClip LastOneShot { get; private set; }
        [field: NonSerialized] public float LastOneShotVolume { get; private set; }

        public void Play()
        {
            if (!CanPlay() || clip == null) return;
            playing = true;
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!CanPlay()) return;
            LastOneShot = clip;
            LastOneShotVolume = volumeScale;
        }

        // Unity refuses to play a disabled source or one on an inactive GameObject.
        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.Log("Can not play a disabled audio source");
            return false;
        }

        void OnDisable() { playing = false; }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;

        /// <summary>True from Play until Stop (nothing is emitted).</summary>
        public bool isPlaying => playing;

        /// <summary>Does nothing on an inactive GameObject, as in Unity.</summary>
        public void Play()
        {
            if (gameObject.activeInHierarchy) playing = true;
        }

        public void Stop() { playing = false; }
    }

    public class Renderer : Component
    {
        /// <summary>Whether it would be drawn.</summary>
        public bool enabled { get; set; } = true;
    }

    public class TrailRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        /// <summary>Stand-in only: a blank sprite with the given name (Unity imports sprites as assets).</summary>
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>Unity's Mesh: arrays are handed out and taken in as copies, like Unity.</summary>
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        int[] _triangles = new int[0];
        Vector3[] _normals = new Vector3[0];

        // The filter whose own instance this is (see MeshFilter.mesh).
        internal MeshFilter owner;

        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set
            {
                _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                if (_normals.Length != _vertices.Length) _normals = new Vector3[0];
            }
        }

        /// <summary>Vertex indices, three per triangle.</summary>
        public int[] triangles
        {
            get => (int[])_triangles.Clone();
            set => _triangles = value == null ? new int[0] : (int[])value.Clone();
        }

        public Vector3[] normals
        {
            get => (Vector3[])_normals.Clone();
            set => _normals = value == null ? new Vector3[0] : (Vector3[])value.Clone();
        }

        /// <summary>Each vertex's normal is the normalized sum of the (area-weighted) normals of
        /// the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            var sum = new double[_vertices.Length, 3];
            for (int t = 0; t + 2 < _triangles.Length; t += 3)
            {
                int i0 = _triangles[t], i1 = _triangles[t + 1], i2 = _triangles[t + 2];
                Vector3 a = _vertices[i0], b = _vertices[i1], c = _vertices[i2];
                double ux = b.x - a.x, uy = b.y - a.y, uz = b.z - a.z;
                double vx = c.x - a.x, vy = c.y - a.y, vz = c.z - a.z;
                double nx = uy * vz - uz * vy, ny = uz * vx - ux * vz, nz = ux * vy - uy * vx;
                foreach (int i in new[] { i0, i1, i2 })
                {
                    sum[i, 0] += nx; sum[i, 1] += ny; sum[i, 2] += nz;
                }
            }
            _normals = new Vector3[_vertices.Length];
            for (int i = 0; i < _normals.Length; i++)
            {
                double len = Math.Sqrt(sum[i, 0] * sum[i, 0] + sum[i, 1] * sum[i, 1] + sum[i, 2] * sum[i, 2]);
                _normals[i] = len > 0
                    ? new Vector3((float)(sum[i, 0] / len), (float)(sum[i, 1] / len), (float)(sum[i, 2] / len))
                    : new Vector3(0f, 0f, 0f);
            }
        }

        internal Mesh Duplicate(MeshFilter newOwner) => new Mesh
        {
            name = name + " Instance",
            _vertices = (Vector3[])_vertices.Clone(),
            _triangles = (int[])_triangles.Clone(),
            _normals = (Vector3[])_normals.Clone(),
            owner = newOwner,
        };
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;

        /// <summary>The mesh asset, shared with every filter that uses it.</summary>
        public Mesh sharedMesh
        {
            get => _mesh;
            set => _mesh = value;
        }

        /// <summary>This filter's own mesh: the first read copies a shared mesh (or makes an empty
        /// one), so changes leave the asset and other objects alone, as in Unity.</summary>
        public Mesh mesh
        {
            get
            {
                if (_mesh == null) _mesh = new Mesh { owner = this };
                else if (_mesh.owner != this) _mesh = _mesh.Duplicate(this);
                return _mesh;
            }
            set
            {
                _mesh = value;
                if (value != null) value.owner = this;
            }
        }
    }
}
