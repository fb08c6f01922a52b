/*
 * Full-screen torch effect. Awake creates a half-resolution mask texture and a full-resolution
 * outline texture, renders MaskCam and OutlineCam into them, and binds both to a material built
 * from Shader. OnRenderImage blits the camera image through that material, so the result combines
 * all three renders. OnDestroy releases the textures and material created here.
 */
using UnityEngine;

public class TorchFx : ScriptBase {

	public static TorchFx Instance;

	public Shader Shader;
	public Camera OutlineCam;
	public Camera MaskCam;

	Material _mat;

	RenderTexture _outlineTex;
	RenderTexture _maskTex;

	protected override void Awake() {
		base.Awake();
		Instance = this;

		var texFormat = RenderTextureFormat.Default;
		// R8 holds a single channel and is used for the mask when supported; otherwise the default
		// format is used.
		if(SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.R8))
			texFormat = RenderTextureFormat.R8;
		// Sizes come from the screen once, in Awake. Example: 1920x1080 gives a 960x540 mask.
		_maskTex = new RenderTexture(Screen.width / 2, Screen.height / 2, 0,  texFormat );
		_maskTex.useMipMap = false;

		// The outline texture gets a 16-bit depth buffer, while the mask has none.
		_outlineTex = new RenderTexture(Screen.width, Screen.height, 16,  RenderTextureFormat.Default );
		_outlineTex.useMipMap = false;

		_mat = new Material(Shader);
		_mat.SetTexture("_MaskTex", _maskTex);
		_mat.SetTexture("_OutlineTex", _outlineTex);

        MaskCam.targetTexture = _maskTex;
		OutlineCam.targetTexture = _outlineTex;
		// The cameras are enabled only after their target textures are assigned.
		MaskCam.enabled = OutlineCam.enabled = true;
	}

	void OnDestroy() {
		Destroy(_maskTex);
		Destroy(_outlineTex);
		Destroy(_mat);
	}

	void OnRenderImage (RenderTexture src, RenderTexture dest) {
        Graphics.Blit(src, dest, _mat);
	}
}
