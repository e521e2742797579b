/*
 * Event data that passes the Malfunction raising OnStateChanged to its subscribers.
 */
using System;
using Assets.Scripts.Components;

namespace Assets.Scripts.Events {
	public class MalfunctionEventArgs : EventArgs{

		public MalfunctionEventArgs(Malfunction malfunction) {
			Malfunction = malfunction;
		}
		public Malfunction Malfunction {
			get;
			set;
		}
	}
}
