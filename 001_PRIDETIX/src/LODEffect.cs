/*
 * Splits drawing by distance between two cameras. The game camera's far plane and the LOD camera's
 * near plane are both set from the LOD distance. The LOD camera renders into a render texture that
 * is handed to a blit material as _LODTex. There are three material and texture pairs: single
 * player, multiplayer 1 and multiplayer 2. A lead-player instance owns the first two pairs, and
 * any other instance owns the third. SetLeadPlayer must run once before any texture is built,
 * either from Start when auto-initialization is on or from outside. After that, each Update
 * rebuilds mismatched textures, binds the textures, sets shader globals, and applies clip
 * distances and anti-aliasing according to the quality level.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class LODEffect : MonoBehaviour
{
    [SerializeField] private Material _materialSinglePlayer = default;
    [SerializeField] private Material _materialMultiplayer1 = default;
    [SerializeField] private Material _materialMultiplayer2 = default;
    [SerializeField] private RenderTexture _rtSinglePlayer = default;
    [SerializeField] private RenderTexture _rtMultiplayer1 = default;
    [SerializeField] private RenderTexture _rtMultiplayer2 = default;
    [SerializeField] private Camera _lodCamera = default;
    [SerializeField] private Camera _gameCamera = default;
    [SerializeField] private PostProcessLayer _ppLayer = default;

	[SerializeField] private bool _autoInitializeRenderTextures = default;

    /// <summary>
    /// _initialized stays false until SetLeadPlayer runs, so Update rebuilds no textures before
    /// then.
    /// </summary>
    private bool _isLeadPlayer = default;
    private bool _initialized = default;

    public enum MultiplayerMode
    {
        SinglePlayer,
        Multiplayer1,
        Multiplayer2,
    }

    /// <summary>
    /// Selects which camera target, shader values and blit material Update and OnRenderImage use;
    /// it defaults to SinglePlayer.
    /// </summary>
    private MultiplayerMode _multiplayerMode = default;

    public void SetMultiplayerMode(MultiplayerMode multiplayerMode)
    {
        _multiplayerMode = multiplayerMode;
    }

    /// <summary>
    /// Rebuilds textures on the first call and whenever the lead flag changes; a repeated call with
    /// the same value does nothing. Example: a 1920 by 1080 screen gives 1344 by 756 textures with
    /// a 16-bit depth buffer and four 16-bit float channels.
    /// </summary>
    public void SetLeadPlayer(bool leadPlayer)
    {
        if (!_initialized || leadPlayer != _isLeadPlayer)
        {
            _initialized = true;
            _isLeadPlayer = leadPlayer;

            int targetWidth = Mathf.RoundToInt(Screen.width * 0.7f);
            int targetHeight = Mathf.RoundToInt(Screen.height * 0.7f);

            if (_isLeadPlayer)
            {
                // The old texture is released before the field points at the new one, and the
                // material is rebound so that it stops referencing the released texture.
                RenderTexture tempTexture = new RenderTexture(targetWidth, targetHeight, 16, UnityEngine.Experimental.Rendering.DefaultFormat.HDR);
                tempTexture.graphicsFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.R16G16B16A16_SFloat;
                tempTexture.name = "SP Tex";
                _rtSinglePlayer.Release();
                _rtSinglePlayer = tempTexture;

                _materialSinglePlayer.SetTexture("_LODTex", _rtSinglePlayer);

                tempTexture = new RenderTexture(targetWidth, targetHeight, 16, UnityEngine.Experimental.Rendering.DefaultFormat.HDR);
                tempTexture.graphicsFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.R16G16B16A16_SFloat;
                tempTexture.name = "MP1 Tex";
                _rtMultiplayer1.Release();
                _rtMultiplayer1 = tempTexture;

                _materialMultiplayer1.SetTexture("_LODTex", _rtMultiplayer1);
            }
            else
            {
                // A non-lead instance builds only the multiplayer 2 texture.
                RenderTexture tempTexture = new RenderTexture(targetWidth, targetHeight, 16, UnityEngine.Experimental.Rendering.DefaultFormat.HDR);
                tempTexture.graphicsFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.R16G16B16A16_SFloat;
                tempTexture.name = "MP2 Tex";
                _rtMultiplayer2.Release();
                _rtMultiplayer2 = tempTexture;

                _materialMultiplayer2.SetTexture("_LODTex", _rtMultiplayer2);
            }
        }
    }

    private void Start()
    {
        // The |= keeps any depth texture modes already requested on the game camera and adds depth
        // to them.
        _gameCamera.depthTextureMode |= DepthTextureMode.Depth;
        _lodCamera.depthTextureMode = DepthTextureMode.None;

		if (_autoInitializeRenderTextures)
		{
			SetLeadPlayer(true);
		}
    }

    private void Update()
    {
        // Each frame, the textures are compared against 70% of the current screen size. A window
        // resize therefore rebuilds every mismatched texture that this instance owns, while
        // textures owned by the other role keep their size.
        int targetWidth = Mathf.RoundToInt(Screen.width * 0.7f);
        int targetHeight = Mathf.RoundToInt(Screen.height * 0.7f);

        if (_rtSinglePlayer.width != targetWidth || _rtSinglePlayer.height != targetHeight)
        {
            if (_isLeadPlayer && _initialized)
            {
                RenderTexture tempTexture = new RenderTexture(targetWidth, targetHeight, 16, UnityEngine.Experimental.Rendering.DefaultFormat.HDR);
                tempTexture.graphicsFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.R16G16B16A16_SFloat;
                _rtSinglePlayer.Release();
                _rtSinglePlayer = tempTexture;
                tempTexture.name = "SP Tex";
            }
        }

        if (_rtMultiplayer1.width != targetWidth || _rtMultiplayer1.height != targetHeight)
        {
            if (_isLeadPlayer && _initialized)
            {
                RenderTexture tempTexture = new RenderTexture(targetWidth, targetHeight, 16, UnityEngine.Experimental.Rendering.DefaultFormat.HDR);
                tempTexture.graphicsFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.R16G16B16A16_SFloat;
                _rtMultiplayer1.Release();
                _rtMultiplayer1 = tempTexture;
                tempTexture.name = "MP1 Tex";
            }
        }

        if (_rtMultiplayer2.width != targetWidth || _rtMultiplayer2.height != targetHeight)
        {
            if (!_isLeadPlayer && _initialized)
            {
                RenderTexture tempTexture = new RenderTexture(targetWidth, targetHeight, 16, UnityEngine.Experimental.Rendering.DefaultFormat.HDR);
                tempTexture.graphicsFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.R16G16B16A16_SFloat;
                _rtMultiplayer2.Release();
                _rtMultiplayer2 = tempTexture;
                tempTexture.name = "MP2 Tex";
            }
        }

        // The bindings are reapplied every frame because the fields may point at textures created
        // just above.
        if (_isLeadPlayer)
        {
            _materialSinglePlayer.SetTexture("_LODTex", _rtSinglePlayer);
            _materialMultiplayer1.SetTexture("_LODTex", _rtMultiplayer1);
        }
        else
        {
            _materialMultiplayer2.SetTexture("_LODTex", _rtMultiplayer2);
        }

        // The LOD camera's target is reassigned only when it differs. Both multiplayer modes pass
        // the same multiplier and offset values.
        if (_multiplayerMode == MultiplayerMode.SinglePlayer)
        {
            if (_lodCamera.targetTexture != _rtSinglePlayer)
            {
                _lodCamera.targetTexture = _rtSinglePlayer;
            }

            Shader.SetGlobalFloat("_LODMultiplier", 1);
            Shader.SetGlobalFloat("_LODOffset", 0);
        }
        else if (_multiplayerMode == MultiplayerMode.Multiplayer1)
        {
            if (_lodCamera.targetTexture != _rtMultiplayer1)
            {
                _lodCamera.targetTexture = _rtMultiplayer1;
            }

            Shader.SetGlobalFloat("_LODMultiplier", 0.5f);
            Shader.SetGlobalFloat("_LODOffset", 0.25f);
        }
        else if (_multiplayerMode == MultiplayerMode.Multiplayer2)
        {
            if (_lodCamera.targetTexture != _rtMultiplayer2)
            {
                _lodCamera.targetTexture = _rtMultiplayer2;
            }

            Shader.SetGlobalFloat("_LODMultiplier", 0.5f);
            Shader.SetGlobalFloat("_LODOffset", 0.25f);
        }

        // Example: a LOD distance of 300 sets the game camera's far plane to 300 and the LOD
        // camera's near plane to 240, with _LODStart at 285 and _LODStop at 300, so the two
        // cameras overlap by 60 units.
        _gameCamera.farClipPlane = Quality.lodDistance;
        _lodCamera.nearClipPlane = Quality.lodDistance - 60;

        Shader.SetGlobalFloat("_LODStart", _gameCamera.farClipPlane - 15f);
        Shader.SetGlobalFloat("_LODStop", _gameCamera.farClipPlane);

        // Low quality sets the LOD camera's far plane to 1000, or to 500 when multiplayer uses a
        // split camera, and turns anti-aliasing off. Medium and high both use 5000 with fast
        // approximate anti-aliasing. Any other level leaves the previous settings as they were.
        if (Quality.qualityLevel == Quality.QualityLevel.Low)
        {
            if (Multiplayer.multiplayer && Multiplayer.cameraSplit)
            {
                _lodCamera.farClipPlane = 500f;
            }
            else
            {
                _lodCamera.farClipPlane = 1000f;
            }

            _ppLayer.antialiasingMode = PostProcessLayer.Antialiasing.None;
            return;
        }

        if (Quality.qualityLevel == Quality.QualityLevel.Medium)
        {
            _lodCamera.farClipPlane = 5000f;

            _ppLayer.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
            return;
        }

        if (Quality.qualityLevel == Quality.QualityLevel.High)
        {
            _lodCamera.farClipPlane = 5000f;

            _ppLayer.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
        }
    }

    /// <summary>
    /// Applies the same far-plane, near-plane and shader-range math as Update, using a custom
    /// distance. Update overwrites these values every frame, so a caller must reapply them after
    /// Update, as OverrideLodEffect does in LateUpdate.
    /// </summary>
    public void OverrideDrawDistance(float newDistance)
    {
        _gameCamera.farClipPlane = newDistance;
        _lodCamera.nearClipPlane = newDistance - 60;

        Shader.SetGlobalFloat("_LODStart", _gameCamera.farClipPlane - 15f);
        Shader.SetGlobalFloat("_LODStop", _gameCamera.farClipPlane);
    }

    /// <summary>
    /// ImageEffectOpaque makes this blit run after opaque geometry and before transparent objects
    /// are drawn.
    /// </summary>
    [ImageEffectOpaque]
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (_multiplayerMode == MultiplayerMode.SinglePlayer)
        {
            Graphics.Blit(source, destination, _materialSinglePlayer);
        }
        else if (_multiplayerMode == MultiplayerMode.Multiplayer1)
        {
            Graphics.Blit(source, destination, _materialMultiplayer1);
        }
        else if (_multiplayerMode == MultiplayerMode.Multiplayer2)
        {
            Graphics.Blit(source, destination, _materialMultiplayer2);
        }
    }
}
