/*
 * Holds the list of ability definitions and attaches the matching ability prefab to a bike.
 * Entries are matched to the KIND enum by comparing the entry name with the enum member's name, so
 * each name must spell a member exactly. load_ability creates a hidden instance and wires its
 * ability_bike_link to the bike and to that entry's duration list. get_ABLT looks up the same data
 * by kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ability : MonoBehaviour
{
	[Serializable]
	public class _abilities
	{
		public string name;

		public Sprite ICO;

		public GameObject prefab;

		/// <summary>
		/// Per-level durations in seconds; ability_bike_link.max_timer reads entry ABILITY_LVL - 1.
		/// </summary>
		public List<float> steps = new List<float>();
	}

	public enum KIND
	{
		shield,
		spinner,
		copter,
		fireball,
		cannon,
		speed_up,
		speed_down,
		magnet,
		scoreX2
	}

	public List<_abilities> ABLTS = new List<_abilities>();

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void load_ability(bike B)
	{
		foreach (_abilities abilityData in ABLTS)
		{
			// Entries without a prefab are skipped, and the break means only the first matching
			// entry is used.
			if (abilityData.name == B.ABILITY_KIND.ToString() && abilityData.prefab)
			{
				GameObject instance = UnityEngine.Object.Instantiate(abilityData.prefab, base.transform);
				// Created inactive so it stays hidden until ability_bike_link.show activates it.
				instance.active = false;
				B.ABILITY_ABL = instance.GetComponent<ability_bike_link>();
				B.ABILITY_ABL.BIKE = B;
				// The list is assigned by reference, so the link and this entry share one list.
				B.ABILITY_ABL.steps = abilityData.steps;
				break;
			}
		}
	}

	public _abilities get_ABLT(KIND K)
	{
		foreach (_abilities abilityData in ABLTS)
		{
			if (abilityData.name == K.ToString())
			{
				return abilityData;
			}
		}
		// Returns null when no entry name matches the kind.
		return null;
	}
}
