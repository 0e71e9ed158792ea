/*
 * Holds iGUI element references hidden from the inspector and exposes the most recently awakened
 * instance through a static getter set in Awake.
 */
using UnityEngine;
using iGUI;

public class iGUICode_pig : MonoBehaviour
{
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIImage image1;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIListBox listBox1;
	[HideInInspector]
	public iGUIRoot root1;
	
	static private iGUICode_pig instance;

	void Awake()
	{
		instance=this;
	}
	
	static public iGUICode_pig getInstance()
	{
		return instance;
	}

	
}
