/*
 * Global delayed-callback service. Static New calls create one persistent Timer object on demand
 * and queue a TimerUnit that counts down scaled or unscaled frame time. Update subtracts each
 * frame's delta, invokes a unit's callback once its time reaches zero, then drops the unit. Remove
 * cancels a timer by name and RemoveAll clears both queues; both expect the instance to already
 * exist.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Timer : MonoBehaviour {

	static Timer instance;
	static bool init;
	
	void Awake() {
		// Any further Timer destroys itself, so one instance persists across scene loads.
		if (init) {
			Destroy(gameObject);
			return;
		}
		init = true;
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	public static void New(float t, Action callback) {
		New(null, t, false, callback);
	}
	
	public static void New(float t, bool unscaledTime, Action callback) {
		New(null, t, unscaledTime, callback);
	}

	/// <summary>
	/// A zero or negative time fires on the next Update rather than immediately.
	/// </summary>
	public static void New(string name, float t, bool unscaledTime, Action callback) {
		createInstance();
		var unit = new TimerUnit(name, t, callback);
		if(unscaledTime) {
			instance.unscaledTimers.Add(unit);
		} else {
			instance.scaledTimers.Add(unit);
		}
	}

	/// <summary>
	/// Removes only the newest matching timer, checking the unscaled list first. Unnamed timers
	/// cannot be removed this way.
	/// </summary>
	public static void Remove(string name) {
		if(name == null) return;
		for(int i = instance.unscaledTimers.Count-1; i>=0; i--) {
			if(instance.unscaledTimers[i].Name == name) {
				instance.unscaledTimers.RemoveAt(i);
				return;
			}
		}
		for(int i = instance.scaledTimers.Count-1; i>=0; i--) {
			if(instance.scaledTimers[i].Name == name) {
				instance.scaledTimers.RemoveAt(i);
				return;
			}
		}
	}

	public static void RemoveAll() {
		instance.scaledTimers.Clear();
		instance.unscaledTimers.Clear();
	}

	static void createInstance() {
		if (!init) {
			// AddComponent runs Awake immediately on this active new object, setting init and
			// instance before New uses them.
			new GameObject("Timer").AddComponent<Timer>();
		}
	}

	List<TimerUnit> unscaledTimers = new List<TimerUnit>();
	List<TimerUnit> scaledTimers = new List<TimerUnit>();

	void Update() {
		var dt = Time.deltaTime;
		var unscaledDT = Time.unscaledDeltaTime;
		
		// Iterating backwards lets RemoveAt run without skipping entries. Example: with 0.3 s left
		// and a 0.5 s frame, the time becomes -0.2, the callback fires and the unit is removed.
		for(int i= unscaledTimers.Count-1; i>=0; i--) {
			unscaledTimers[i].Time -= unscaledDT;
			if(unscaledTimers[i].Time <= 0) {
				unscaledTimers[i].Callback();
				unscaledTimers.RemoveAt(i);
			}
		}
		// Scaled timers use Time.deltaTime, so they do not advance while timeScale is 0.
		for(int i= scaledTimers.Count-1; i>=0; i--) {
			scaledTimers[i].Time -= dt;
			if(scaledTimers[i].Time <= 0) {
				scaledTimers[i].Callback();
				scaledTimers.RemoveAt(i);
			}
		}
	}

	class TimerUnit {
		internal string Name;
		internal float Time;
		internal Action Callback;
		internal TimerUnit(string name, float time, Action cb) {
			Name = name;
			Time = time;
			Callback = cb;
		}
	}
}
