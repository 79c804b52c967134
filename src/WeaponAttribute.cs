using System;
using System.Xml.Serialization;

public enum UpgradeType { Damage, ClipSize, Range }

/// <summary>
/// One weapon of the shop: its price, whether it is owned, and for each stat the value, its
/// maximum, its step and the price of the next upgrade.
/// </summary>
public class WeaponAttribute {

	[XmlAttribute] public string Name;
	[XmlAttribute] public int Price, WeaponArrayIndex;
	[XmlAttribute] public bool IsOwned;
	[XmlAttribute] public float Damage, DamageMax, DamageStep;
	[XmlAttribute] public int DamageUpgradePrice;
	[XmlAttribute] public float ClipSize, ClipSizeMax, ClipSizeStep;
	[XmlAttribute] public int ClipSizeUpgradePrice;
	[XmlAttribute] public float Range, RangeMax, RangeStep;
	[XmlAttribute] public int RangeUpgradePrice;

	public bool IsDamageUpgradeable { get { return Damage < DamageMax; } }
	public bool IsClipSizeUpgradeable { get { return ClipSize < ClipSizeMax; } }
	public bool IsRangeUpgradeable { get { return Range < RangeMax; } }

	/// <summary>
	/// Adds the stat's step, never past its maximum, and doubles that stat's upgrade price.
	/// </summary>
	public void Upgrade (UpgradeType upgradeType) {
		switch (upgradeType) {
			case UpgradeType.Damage:
				Damage = Math.Min (Damage + DamageStep, DamageMax);
				DamageUpgradePrice *= 2;
				break;
			case UpgradeType.ClipSize:
				ClipSize = Math.Min (ClipSize + ClipSizeStep, ClipSizeMax);
				ClipSizeUpgradePrice *= 2;
				break;
			default:
				Range = Math.Min (Range + RangeStep, RangeMax);
				RangeUpgradePrice *= 2;
				break;
		}
	}
}
