/*
 * Serializable skill entry with a price, weight, value and an optional parent skill named by
 * Dependency. Unlocked state is read and written through SaveData by name. Tree queries use the
 * shared "Skills" SkillCollection resource, which is loaded once into a static cache.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Skill : ICollectionItem {

	[SerializeField] string _name;

	public string Dependency;
	public int Price;
	public float Value;
	public int Weight;
	public string Desc;

	static SkillCollection _skills;

	public string Name {
		get { return _name; } set { _name = value; }
	}
	
	public bool Unlocked {
		get {
			return SaveData.IsSkillUnlocked(Name);
		} set {
			SaveData.UnlockSkill(Name, value);
		}
	}

	/// <summary>
	/// A skill is unlockable only while it is still locked and either has no dependency or its
	/// dependency is already unlocked.
	/// </summary>
	public bool IsUnlockable() {
		if(Unlocked) return false;
		loadAllSkills();
		return string.IsNullOrEmpty(Dependency) || _skills.FindWithName(Dependency).Unlocked;
	}

	public bool IsBuyable() {
		return Shop.GetCoins() >= Price && IsUnlockable();
	}

	/// <summary>
	/// A leaf is a skill that no other skill names as its Dependency. Every read scans the whole
	/// collection.
	/// </summary>
	public bool IsLeaf {
		get {
			loadAllSkills();
			for(int i=0; i<_skills.Count; i++) {
				if(_skills[i].Dependency == Name) return false;
			}
			return true;
		}
	}

	void loadAllSkills() {
		// Loaded on first use and shared by all Skill instances through the static field.
		if(_skills == null) _skills = Resources.Load<SkillCollection>("Skills");
	}

	public Skill[] GetChildSkills() {
		loadAllSkills();
		List<Skill> childs = new List<Skill>();
		for(int i=0; i<_skills.Count; i++) {
			if(_skills[i].Dependency == Name) {
				childs.Add(_skills[i]);
			}
		}
		return childs.ToArray();
	}
}
