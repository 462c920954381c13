/*
 * Applies a camera post effect: each frame the source goes through a splitter shader into a
 * 128x128 texture, is blurred by paired horizontal and vertical passes, then is combined with the
 * source, an overlay texture and colour settings into the output. Materials and textures are
 * created on enable and destroyed on disable.
 */
using UnityEngine;

// This script installs post effect


[RequireComponent( typeof(Camera) )]
[ExecuteInEditMode]
public class PostEffect : MonoBehaviour {
	
	private const int RT_SIZE = 128;
	
	// Blurring Shader
	[HideInInspector] public float sampleDistance;
	
	// Texture Combiner Shader
	public Vector3 BSCModifier = new Vector3( 1,1,1 );
	public float SplitIntensity = 1.0f;
	public float blurRadius = 1.0f;
	public float blurIntensity = 1.0f;
	public int blurStep = 2;
	public float blurBrightness = 1.25f;
	public Texture2D overlayTexture;
	
	#region Shader IDs
	int idSplitter;
	int idUVStep;
	int idModChannel;
	int idModColor;
	int idBlurInt;
	int idBlurTex;
	int idOverlayTex;
	int idSampleDist;
	int idBlurBrightness;
	#endregion
	
	Shader shaderColor;
	Shader shaderSplitter;
	Shader shaderBlur;
	Shader shaderDepth;
	
	Material matColor;
	Material matSplitter;
	Material matBlur;

	RenderTexture rtSplitter;
	RenderTexture rtBlur;
	
	void ReleaseMaterials () {
		if ( matColor != null ) {
			DestroyImmediate( matColor );
			matColor = null;
		}
		if ( matSplitter != null ) {
			DestroyImmediate( matSplitter );
			matSplitter = null;
		}
		if ( matBlur != null ) {
			DestroyImmediate( matBlur );
			matBlur = null;
		}
	}
	
	void CreateMaterials () {
		// Releasing first means materials still held are destroyed, not leaked, before new ones
		// replace them.
		ReleaseMaterials();
		// Find the shaders
		shaderColor = Shader.Find( "Scribe/PostEffect/ColorModifier" );
		shaderSplitter = Shader.Find( "Scribe/PostEffect/ColorSplitter" );
		shaderBlur = Shader.Find( "Scribe/PostEffect/Blur" );
		// Define IDs
		idSplitter = Shader.PropertyToID("_Splitter");
		idUVStep = Shader.PropertyToID("_UvStep");
		idModChannel = Shader.PropertyToID("_ModChannel");
		idModColor = Shader.PropertyToID("_ModColor");
		idBlurInt = Shader.PropertyToID("_BlurInt");
		idBlurTex = Shader.PropertyToID("_BlurTex");
		idOverlayTex = Shader.PropertyToID("_OverlayTex");
		idSampleDist = Shader.PropertyToID("_SampleDist");
		idBlurBrightness = Shader.PropertyToID("_Brightness");
		// Create Materials
		matColor = new Material( shaderColor );
		matSplitter = new Material( shaderSplitter );
		matBlur = new Material( shaderBlur );
	}
	
	void ReleaseTextures () {
		if ( rtSplitter != null ) {
			DestroyImmediate( rtSplitter );
			rtSplitter = null;
		}
		if ( rtBlur != null ) {
			DestroyImmediate( rtBlur );
			rtBlur = null;
		}
	}
	
	void CreateTextures () {
		ReleaseTextures();
		// Create new textures
		rtSplitter = new RenderTexture( RT_SIZE, RT_SIZE, 0 );
		rtBlur = new RenderTexture( RT_SIZE, RT_SIZE, 0 );
	}
	
	public void Start () {
		if ( CGame.IsSlowDevice() || QualitySettings.GetQualityLevel() < 2 ) {
			// Turning the component off runs OnDisable, which frees its materials and textures.
			enabled = false;
		} else {
			enabled = true;
		}
	}
	
	void OnEnable () {
		CreateMaterials();
		CreateTextures();
	}
	
	void OnDisable () {
		ReleaseMaterials();
		ReleaseTextures();
	}
	
	
	
	
	void OnRenderImage ( RenderTexture src, RenderTexture dest ) {		
		// Configurate
		matSplitter.SetFloat( idSplitter, SplitIntensity );
		// Create Splitter Image
		rtSplitter.DiscardContents();
		Graphics.Blit( src, rtSplitter, matSplitter );
		
		// Configurate
		matBlur.SetFloat( idBlurBrightness, blurBrightness );
		// Create Blured Image
		for ( int i = 0; i < blurStep; i++ ) {
			// The step is blurRadius texels in UV units, so radius 1 gives 1/128, about 0.0078.
			matBlur.SetVector( idUVStep, new Vector2( blurRadius/RT_SIZE, 0 ) );
			Graphics.Blit( rtSplitter, rtBlur, matBlur );
			rtSplitter.DiscardContents();
			matBlur.SetVector( idUVStep, new Vector2( 0, blurRadius/RT_SIZE ) );
			Graphics.Blit( rtBlur, rtSplitter, matBlur );
			rtBlur.DiscardContents();
		}
		// Configurate
		matColor.SetVector( idModColor, BSCModifier );
		matColor.SetFloat( idBlurInt, blurIntensity );
		// At this point rtSplitter holds the final blurred image.
		matColor.SetTexture( idBlurTex, rtSplitter );
		matColor.SetTexture( idOverlayTex, overlayTexture );
		matColor.SetFloat( idSampleDist, sampleDistance );
		// Create Splitter Image
		Graphics.Blit( src, dest, matColor, 0 );
	}
}
