/*
 * Containers for server replies. DataResult carries energy, coin, score, location and booster
 * values, with 10-slot booster arrays; getmodel carries only the resp string.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataResult {

	public string resp;
	public int energy_count;
	public string energy_date;
	public int coins_count;
	public int coins_count_plus;
	public int score;
	public int partscore;
	public string location_active;
	public string location_date;
	public string location_key1;
	public string location_key2;
	public string location_key3;
	public int[] booster_count = new int[10];
	public string[] booster_date = new string[10];
	public List<int> scores = new List<int>();

}

/// <summary>
/// The root element name and namespace must match the XML reply exactly, or Base.respDeserialize
/// fails.
/// </summary>
[System.Xml.Serialization.XmlRootAttribute(ElementName = "getmodel", Namespace = "http://schemas.datacontract.org/2004/07/GameManager.Controllers", IsNullable = false)]
public class getmodel {
	[System.Xml.Serialization.XmlElementAttribute("resp")]
	public string resp { get; set; }
}
