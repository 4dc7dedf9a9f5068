using UnityEngine;

/// <summary>
/// Shows one frame of a sprite sheet by moving the material's "_MainTex" offset. Frames count from
/// the top left, row by row; the material's tiling is one frame.
/// </summary>
public class AnimatedUV : MonoBehaviour {

	public MeshRenderer MR; // renderer whose material holds the sheet
	public int columns = 4; // frames across the sheet
	public int rows = 4; // frames down the sheet

	public void setframe(int frame){
		int x = frame % columns;
		int y = (frame / columns) % rows;
		// UV rows start at the bottom, so the first row is the highest offset.
		MR.material.SetTextureOffset("_MainTex", new Vector2((float)x / columns, 1f - (float)(y + 1) / rows));
	}
}
