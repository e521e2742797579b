/*
 * Copies each rendered camera image unchanged to the destination through Graphics.Blit.
 */
using UnityEngine;

public class CameraShaderFix : MonoBehaviour
{
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination);
	}
}
