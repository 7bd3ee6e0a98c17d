// Plain stand-in for the smaller UnityEngine namespaces this project names: Video (a VideoPlayer
// that plays for its clip's length, 0 by default), Rendering.PostProcessing (a volume whose profile
// keeps its effects' settings), AddressableAssets with ResourceManagement (an asset the host
// registers under a key), and the namespaces the files open but use nothing from.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;

// A namespace exists for the compiler only when it holds a type.
namespace Unity { internal static class NamespaceMarker { } }
namespace UnityEngine.Playables { internal static class NamespaceMarker { } }
namespace UnityEngine.Animations { internal static class NamespaceMarker { } }
namespace UnityEngine.Assertions { internal static class NamespaceMarker { } }
namespace UnityEngine.Rendering { internal static class NamespaceMarker { } }

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        /// <summary>
        /// Settable here so the host can give a clip its duration; in Unity, VideoClip.length is
        /// read-only.
        /// </summary>
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour, Engine.IEngineTick
    {
        bool playing;
        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying => playing;
        public double time { get; set; }
        public RenderTexture targetTexture { get; set; }
        internal override void OnAttached() => Engine.tickers.Add(this);
        internal override void OnRemoved() => Engine.tickers.Remove(this);
        internal override void OnEngineEnable() { if (playOnAwake) Play(); }
        /// <summary>
        /// Marks the player prepared at once, unlike Unity, which prepares asynchronously and
        /// reports readiness later through prepareCompleted.
        /// </summary>
        public void Prepare() { isPrepared = true; }
        /// <summary>
        /// Always restarts from time 0 and plays only when the clip has a positive length. Play
        /// after Pause therefore starts over, unlike Unity, which resumes from the paused time.
        /// </summary>
        public void Play() { isPrepared = true; time = 0; playing = (clip?.length ?? 0) > 0; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; time = 0; }
        void Engine.IEngineTick.Tick(float dt)
        {
            if (!playing) return;
            time += Time.unscaledDeltaTime;
            if (time >= (clip?.length ?? 0)) { if (isLooping) time = 0; else playing = false; }
        }
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class ParameterOverride<T> { public T value; public bool overrideState; }
    public sealed class Vector4Parameter : ParameterOverride<Vector4> { }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
    }
    public sealed class Bloom : PostProcessEffectSettings { }
    public sealed class AmbientOcclusion : PostProcessEffectSettings { }
    public sealed class Vignette : PostProcessEffectSettings { }
    public sealed class ColorGrading : PostProcessEffectSettings { public Vector4Parameter gamma = new Vector4Parameter(); }

    public class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            var s = CreateInstance<T>();
            settings.Add(s);
            return s;
        }
    }

    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
        public float weight = 1f;
        public float priority;
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct AsyncOperationHandle<TObject>
    {
        internal sealed class Op { internal TObject result; internal AsyncOperationStatus status; }
        internal Op op;
        public TObject Result => op.result;
        public AsyncOperationStatus Status => op.status;
        /// <summary>Called once the asset is ready; at once when it already is.</summary>
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { value(this); }
            remove { }
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>The assets the host registers under their keys, as the project's address list names them.</summary>
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// The returned handle is already finished, either Succeeded or Failed, unlike
        /// Addressables, whose load completes later.
        /// </summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            var found = assets.TryGetValue(key?.ToString() ?? "", out var a) && a is TObject t;
            var op = new AsyncOperationHandle<TObject>.Op
            {
                result = found ? (TObject)(object)assets[key.ToString()] : default,
                status = found ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed,
            };
            if (!found) Debug.LogError($"Addressables: no asset under the key '{key}'");
            return new AsyncOperationHandle<TObject> { op = op };
        }
    }
}
