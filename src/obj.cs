/*
 * Places a track-side object at a point taken from G.MAP.WAY, then removes that point from all
 * three lists so it is used once. Depending on its flags, the object sits on the point or beside
 * it and may take the point's heading. It also gets a random turn, is kept within the lava border
 * on z and takes the ground color of the next theme.
 */
using UnityEngine;
using System.Collections.Generic;

public class obj : MonoBehaviour
{
    public List<MeshRenderer> MRS = new List<MeshRenderer>();

    [Tooltip("Нужно ли вызывать у объекта метод OnEnable во время инициализации")]
    public bool reactive;

    [Tooltip("Помещается ли объект в позицию пути.")]
    public bool way_pos;

    [Tooltip("Поворачивается ли объект в направлении пути.")]
    public bool way_direct;

    [Tooltip("Использует ли объект цвет текущей земли.")]
    public bool ground_color = true;

    [Tooltip("Объект ставится изгибах пути?")]
    public bool way_shaped = true;

    [Tooltip("Объект ставится на прямых участках пути (диагональных)?")]
    public bool way_diagonal = true;

    public float random_angle = 90;    

    private Transform TADD;

    // Use this for initialization
    void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void add()
    {
        TADD = null;

        // With both flags any point in last is used, and with one flag only the matching list is
        // read. With neither flag, TADD stays null and nothing is placed.
        if (way_shaped && way_diagonal)
        {
            if(G.MAP.WAY.last.Count > 0)
                TADD = G.MAP.WAY.last[0];
        }
        else
        {
            if (way_shaped)
                if (G.MAP.WAY.last_shaped.Count > 0)
                    TADD = G.MAP.WAY.last_shaped[0];

            if (way_diagonal)
                if (G.MAP.WAY.last_diagonal.Count > 0)
                    TADD = G.MAP.WAY.last_diagonal[0];
        }

        if (TADD == null)
            return;

        if (way_pos)
        {
            transform.position = TADD.position;
        }        
        if (way_direct)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, TADD.eulerAngles.y, transform.eulerAngles.z);
        }
        if (!way_pos)
        {
            // Off-path placement uses a random side and an integer distance from 3 to the rounded
            // border inclusive; e.g. a border of 6 gives 3 to 6 on either side.
            transform.position = TADD.position +
                new Vector3(0,0,1) * (Random.Range(0, 2) * 2 - 1) * Random.Range(3, Mathf.RoundToInt(G.MAP.LAVA.set_border)+1);
        }
        if (ground_color)
        {
            foreach (MeshRenderer MRR in MRS)
            {
                MRR.material.SetColor("_Color", G.MAP.color_themes[G.MAP.next_color_theme].ground);
            }
        }
        // Wraps z back inside the border by a span of 2 times border plus 1; e.g. with a border of
        // 6, z of -8 becomes 5.
        if(transform.position.z < -G.MAP.LAVA.set_border)
        {
            transform.position += new Vector3(0, 0, G.MAP.LAVA.set_border * 2 + 1);
        }
        if (transform.position.z > G.MAP.LAVA.set_border)
        {
            transform.position -= new Vector3(0, 0, G.MAP.LAVA.set_border * 2 + 1);
        }
        // Adds a random yaw of 0 to 3 steps; with 90 that is 0, 90, 180 or 270 degrees.
        transform.eulerAngles += new Vector3(0, Random.Range(0,4) * random_angle, 0);

        G.MAP.WAY.last.Remove(TADD);
        G.MAP.WAY.last_shaped.Remove(TADD);
        G.MAP.WAY.last_diagonal.Remove(TADD);
    
        // Toggling the object reruns its OnDisable and OnEnable handlers after placement.
        if (reactive)
        {
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Moves and tints only; no path point is consumed and no z wrapping applies.
    /// </summary>
    public void pos_to(Vector3 pos)
    {
        transform.position = pos;
        if (ground_color)
        {
            foreach (MeshRenderer MRR in MRS)
            {
                MRR.material.SetColor("_Color", G.MAP.color_themes[G.MAP.next_color_theme].ground);
            }
        }
    }
}
