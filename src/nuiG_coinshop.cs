/*
 * Builds a strip of coin-shop items, one per COINSHOP entry, each offset one step apart inside
 * root and centred on it, and positions the strip whenever it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class nuiG_coinshop : MonoBehaviour
{
	public ScrollRect SR;
	public RectTransform root;
	private float size;
	public int cur;
	public int old_cur;
	public Transform anchor;
	public Vector3 offset = new Vector3(600, 0, 0);
	public float color_Xoffset = -300;

	private void Start()
	{
		load_shop();
	}

	private void OnEnable()
	{
		// With offset (600,0), 4 entries, side 1 and cur 0, the strip starts at x = 1200.
		// shop_start_from_side is reset to 1 afterwards.
		Vector2 start_pos = (G.NUI.shop_start_from_side * offset * G.GAME.COINSHOP.Count * 0.5f) -
							(offset * cur);
		root.transform.localPosition = start_pos;
		G.NUI.shop_start_from_side = 1;
	}

	private void Update()
	{
		
	}

	public void load_shop()
	{
		int I = 0;
		size = new Vector2(offset.x, offset.y).magnitude;
		root.sizeDelta = new Vector2 (Mathf.Clamp (offset.x, -1, 1), Mathf.Clamp (offset.y, -1, 1)) * G.GAME.COINSHOP.Count * size;

		// This centres the items: with 4 entries the width is 2400, start_pos x is 900, and the
		// items sit at -900, -300, 300 and 900. The height is then forced to 600.
		Vector3 start_pos = new Vector3(root.sizeDelta.x - offset.x, root.sizeDelta.y - offset.y, 0) * 0.5f;
		root.sizeDelta = new Vector2(root.sizeDelta.x, 600);
		
		for (int ii = 0; ii < G.GAME.COINSHOP.Count; ii++)
		{
			GameObject go = Instantiate(G.NUI.NUIcoinshop_item, new Vector3(), Quaternion.identity);
			nuiH_coinshop_item_manager item_manager = go.GetComponent<nuiH_coinshop_item_manager>();
			item_manager.color_Xoffset = color_Xoffset;
			item_manager.main_root = root;
			item_manager.TARGET_CS = G.GAME.COINSHOP[ii];
			item_manager.start_this();

			go.transform.parent = root;
			go.transform.localEulerAngles = new Vector3();
			go.transform.localPosition = (offset * I) - start_pos;
			go.transform.localScale = new Vector3(1, 1, 1);
			item_manager.IAP_name = G.GAME.COINSHOP[ii].name;

			I = I + 1;
		}
		
	}
}
