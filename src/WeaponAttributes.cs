using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// The shop's primary and secondary weapons. Save keeps them as XML in PlayerPrefs
/// "WeaponAttributes"; the defaults are the resource WeaponAttributes.
/// </summary>
public class WeaponAttributes {

	public List<WeaponAttribute> PrimaryWeapons = new List<WeaponAttribute> ();
	public List<WeaponAttribute> SecondaryWeapons = new List<WeaponAttribute> ();

	// The highest maximum of each stat over all weapons: a full stat bar.
	public float MaxDamage { get { return PrimaryWeapons.Concat (SecondaryWeapons).Max (weapon => weapon.DamageMax); } }
	public float MaxClipSize { get { return PrimaryWeapons.Concat (SecondaryWeapons).Max (weapon => weapon.ClipSizeMax); } }
	public float MaxRange { get { return PrimaryWeapons.Concat (SecondaryWeapons).Max (weapon => weapon.RangeMax); } }

	/// <summary>
	/// Reads xml; when it is empty, the saved copy; when reset or nothing is saved, the defaults.
	/// </summary>
	public static WeaponAttributes Load (bool reset, string xml) {
		if (string.IsNullOrEmpty (xml) && !reset) {
			xml = PlayerPrefs.GetString ("WeaponAttributes");
		}
		if (string.IsNullOrEmpty (xml)) {
			xml = ((TextAsset)Resources.Load ("WeaponAttributes")).text;
		}
		using (StringReader reader = new StringReader (xml)) {
			return (WeaponAttributes)new XmlSerializer (typeof (WeaponAttributes)).Deserialize (reader);
		}
	}

	public void Save () {
		using (StringWriter writer = new StringWriter ()) {
			new XmlSerializer (typeof (WeaponAttributes)).Serialize (writer, this);
			PlayerPrefs.SetString ("WeaponAttributes", writer.ToString ());
		}
	}
}
