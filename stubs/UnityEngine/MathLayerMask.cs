// Stand-in for UnityEngine's LayerMask (fixed layer-name table: Unity's built-ins plus the game's layers from 8 up).
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"shadow_caster", "terrain_deco_trees", "terrain_deco_small", "terrain_deco_medium", "terrain_deco_large",
		};

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.m_Mask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			return Array.IndexOf(s_Names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
		}
	}
}
