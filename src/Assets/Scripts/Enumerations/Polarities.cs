/*
 * Two polarities; GetRandomPolarity draws one uniformly, since Random.Range's int maximum is
 * exclusive.
 */
using System;

namespace Assets.Scripts.Enumerations {
	public enum Polarities {
		Negative,
		Positive
	}

	public static class PolaritiesHelper {
		public static Polarities GetRandomPolarity() {
			var v = Enum.GetValues(typeof(Polarities));
			return (Polarities)v.GetValue(UnityEngine.Random.Range(0, v.Length));
		}
	}
}
