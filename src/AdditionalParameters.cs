/*
 * Holds a list of name and value string pairs that XmlSerializer writes under the root element
 * AddParams. AddParam has a parameterless constructor so the serializer can create items.
 */
using UnityEngine;

[System.Xml.Serialization.XmlRoot("AddParams")]


public class AdditionalParameters
{
    public AdditionalParameters()
    { }

    public System.Collections.Generic.List<AddParam> paramlist = new System.Collections.Generic.List<AddParam>();

}

public class AddParam
{
	public AddParam(){}

	public AddParam(string newname, string newvalue){
		name = newname;
		value = newvalue;
	}
	
	public string name;
	public string value;
}
