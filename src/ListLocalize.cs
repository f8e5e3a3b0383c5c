/*
 * Holds an inspector-assigned list of Text components; Start and Update are empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListLocalize : MonoBehaviour
{
	[SerializeField]
	List<Text> listLocalize;
	
	void Start()
	{
		
	}

	void Update()
	{
		
	}
}
