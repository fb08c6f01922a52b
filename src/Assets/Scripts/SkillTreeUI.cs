/*
 * Drives the skill tree screen, where each button Image is named after its skill. Selecting a
 * button outlines it and shows its price and description. The buy button is enabled only when the
 * skill is unlockable, affordable and not blocked by a locked buff. Buying spends coins, unlocks
 * the skill, updates button alpha and moves the "Sign" markers that flag buyable skills. Every
 * lookup expects each button name to exist in the loaded SkillCollection.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SkillTreeUI : MonoBehaviour {
	
	[SerializeField] public Image[] Buttons;
	public Image[] DescImage;

	public Image SkillMissionMessage;

	public Text Coins;
	public Text PriceText;
	public AnimatedButton BuyButton;

	SkillCollection _skills;

	/// <summary>
	/// Skills absent from the map have no mission gate and return true. Mapped skills need their
	/// buff unlocked in SaveData; for example, "LastStand" needs BuffType.Shield.
	/// </summary>
	public bool CheckSkillMissionAvailable(string name) {
		BuffType buff;
		return !_skillToBuffMap.TryGetValue(name, out buff)
			|| SaveData.IsBuffUnlocked(buff);
	}

	public void SelectSkill(GameObject obj) {
		var name = obj.name;
		var skill = _skills.FindWithName(name);
		_currentSkill = skill;

		PriceText.text = _currentSkill.Price.ToString();
		// Only one outline is visible at a time, so the previous one is hidden first.
		if(_lastOutline) _lastOutline.enabled = false;
		_lastOutline = obj.transform.Find("Outline").GetComponent<Image>();
		_lastOutline.enabled = true;
		
		// Viewing a skill clears its buyable marker.
		obj.transform.Find("Sign").GetComponent<Image>().enabled = false;

		var missionAvailable = CheckSkillMissionAvailable(name);
		bool available;
		// A gated skill shows the mission message and cannot be bought, however many coins there
		// are.
		if(!missionAvailable) {
			available = false;
			SkillMissionMessage.enabled = true;
		} else {
			available = _currentSkill.IsUnlockable();
			SkillMissionMessage.enabled = false;
		}
		
		// Requires Price <= coins. Example: a price of 300 with 250 coins disables the button.
		available = available && !(skill.Price > Shop.GetCoins());
		BuyButton.Interactable = available;

		for(int i=0; i<DescImage.Length; i++) {
			// Shows only the description image named like the selected skill, and none while that
			// skill's mission gate is closed.
			DescImage[i].gameObject.SetActive(name == DescImage[i].name && missionAvailable);
		}
	}
	
	public void BuySelected() {
		if(_currentSkill != null) {
			// Coins are checked again at purchase time, so a press without enough coins does
			// nothing.
			if(Shop.GetCoins() >= _currentSkill.Price) {
				Shop.SpendCoins(_currentSkill.Price);
				Coins.text = Shop.GetCoins().ToString();
				_currentSkill.Unlocked = true;
				BuyButton.Interactable = false;
				refresh();

				// FirstSkill is set by buying any skill other than "MoveSpeed1". FirstSkillBranch
				// is set by buying a leaf.
				if(_currentSkill.Name != "MoveSpeed1" && !SaveData.FirstSkill)
					SaveData.FirstSkill = true;
				if(_currentSkill.IsLeaf && !SaveData.FirstSkillBranch)
					SaveData.FirstSkillBranch = true;

				// Against the reduced coin balance, this loop only turns markers off, never on.
				for(int i=0; i<Buttons.Length; i++) {
					var skill = _skills.FindWithName(Buttons[i].name);
					var sign = Buttons[i].transform.Find("Sign").GetComponent<Image>();
					if(sign.enabled) {
						if(!skill.IsBuyable()) {
							sign.enabled = false;
						}
					}
				}
				// Children of the bought skill may now be unlockable, so they get markers when
				// affordable and not mission-gated.
				var childSkills = _currentSkill.GetChildSkills();
				for(int i=0; i<childSkills.Length; i++) {
					if(childSkills[i].IsBuyable() && CheckSkillMissionAvailable(childSkills[i].Name)) {
						FindSkillButton(childSkills[i].Name).Find("Sign").GetComponent<Image>().enabled = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Several skills can share one buff; both Heaven skills, for example, need BuffType.Heaven.
	/// </summary>
	Dictionary<string, BuffType> _skillToBuffMap = new Dictionary<string, BuffType> {
		{ "Magnet", BuffType.Magnet },
		{ "ShieldX2", BuffType.Shield },
		{ "SlowTorch", BuffType.TorchSlow },
		{ "HeavenMagnet", BuffType.Heaven },
		{ "HeavenCoinRate", BuffType.Heaven },
		{ "LifeSaverPlus", BuffType.LifeSaver },
		{ "LastStand", BuffType.Shield }
	};

	Skill _currentSkill;

	Image _lastOutline;
	
	void Start() {
		_skills = Resources.Load<SkillCollection>("Skills");

		refresh();
		
		MainMenu.Instance.ShopNotification.SetActive(false);
		MainMenu.Instance.ShopNotification2.SetActive(false);
	}
	
	void OnEnable () {
		// Unity calls OnEnable before Start on first activation, so the collection may not be
		// loaded yet.
		if(_skills == null)
			_skills = Resources.Load<SkillCollection>("Skills");
		
		for(int i=0; i<Buttons.Length; i++) {
			var skill = _skills.FindWithName(Buttons[i].name);
			var sign = Buttons[i].transform.Find("Sign").GetComponent<Image>();
			// Markers are recomputed from scratch each time the screen is shown.
			sign.enabled = skill.IsBuyable() && CheckSkillMissionAvailable(skill.Name);
		}
		Coins.text = Shop.GetCoins().ToString();
	}

	void refresh() {
		for(int i=0; i<Buttons.Length; i++) {
			var skill = _skills.FindWithName(Buttons[i].name);
			// Only alpha varies: unlocked skills are opaque black, locked ones are black at 25%
			// alpha.
			Buttons[i].color = new Color(0, 0, 0, skill.Unlocked ? 1 : 0.25f);
		}
	}

	/// <summary>
	/// Returns null when no button has that name.
	/// </summary>
	Transform FindSkillButton(string name) {
		for(int i=0; i<Buttons.Length; i++) {
			if(Buttons[i].gameObject.name == name)
				return Buttons[i].transform;
		}
		return null;
	}
}
