/*
 * Skill list that totals Weight in two ways: over every skill, and over only the unlocked ones.
 */
using UnityEngine;
using System.Collections;

public class SkillCollection : CollectionBase<Skill> {
	
	public int GetTotalWeight() {
		int total = 0;
		for(int i=0; i<Count; i++) {
			total += this[i].Weight;
		}
		return total;
	}

	public int GetUnlockedWeight() {
		int total = 0;
		for(int i=0; i<Count; i++) {
			// Unlocked reads SaveData for each skill, so the total reflects saved state at the
			// time of the call.
			if(this[i].Unlocked)
				total += this[i].Weight;
		}
		return total;
	}
}
