// Stand-in for the effects pack's timer service: AddTimer calls back every `rate` seconds of game
// time, `ticks` times (0 or less: until the scene ends). The instance sets F3DTime.time in Awake.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Forge3D
{
	public class F3DTime : MonoBehaviour
	{
		public static F3DTime time;

		class Timer
		{
			public int id;
			public float rate;
			public int ticks;
			public float next;
			public Action callback;
		}

		List<Timer> timers = new List<Timer>();
		int lastId;

		void Awake()
		{
			time = this;
		}

		public int AddTimer(float rate, int ticks, Action callback)
		{
			Timer t = new Timer { id = ++lastId, rate = rate, ticks = ticks, next = Time.time + rate, callback = callback };
			timers.Add(t);
			return t.id;
		}

		void Update()
		{
			foreach (Timer t in timers.ToArray())
			{
				if (Time.time < t.next)
					continue;
				t.next += t.rate;
				if (t.ticks > 0 && --t.ticks == 0)
					timers.Remove(t);
				if (t.callback != null)
					t.callback();
			}
		}
	}
}
