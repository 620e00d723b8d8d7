using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

namespace ProD
{
	public class MethodLibrary
	{

		/// <summary>
		/// Shuffles in place by swapping each slot with a random slot anywhere in the list; empty
		/// and one-item lists come out unchanged.
		/// </summary>
		public static void Shuffle<T>(IList<T> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				int n = Random.Range(0, list.Count);

				T keep = list[i];
				list[i] = list[n];
				list[n] = keep;
			}
		}
	}
}
