/*
 * Event data holding an int Killer value and an optional effect string that defaults to null.
 */
using System;

namespace Assets.Scripts.Events {
	public class DeathEventargs : EventArgs {

		public DeathEventargs(int killer, string effect = null) {
			Killer = killer;
			Effect = effect;
		}

		public int Killer {
			get;
			set;
		}

		public string Effect {
			get;
			set;
		}
	}
}
