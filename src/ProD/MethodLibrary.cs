using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

namespace ProD
{
	public class MethodLibrary
	{

		/// <summary>
		/// Shuffles in place by swapping each slot with a random slot at or after it; empty
		/// and one-item lists come out unchanged.
		/// </summary>
		public static void Shuffle<T>(IList<T> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				int n = Random.Range(i, list.Count);

				T keep = list[i];
				list[i] = list[n];
				list[n] = keep;
			}
		}

		/// <summary>
		/// The cells of map next to (x, y) that lie inside the grid: the four sides, plus the four
		/// corners when diagonal is true.
		/// </summary>
		public static List<Cell> FindNeighbourCells(TGMapModel map, int x, int y, bool diagonal)
		{
			List<Cell> neighbours = new List<Cell>();
			for (int dx = -1; dx <= 1; dx++)
			{
				for (int dy = -1; dy <= 1; dy++)
				{
					if (dx == 0 && dy == 0)
						continue;
					if (!diagonal && dx != 0 && dy != 0)
						continue;

					int nx = x + dx;
					int ny = y + dy;
					if (nx < 0 || ny < 0 || nx >= map.size_X || ny >= map.size_Y)
						continue;

					neighbours.Add(map.cellsOnMap[nx, ny]);
				}
			}
			return neighbours;
		}
	}
}
