/*
 * Hides the small banner and shows the main panel at scene start.
 */
using UnityEngine;

public class Scene0Controller : MonoBehaviour {

	public GameObject main_Panel;
	public GameObject shop_panel;

	void Start () 
	{
		Start_Admob.Instance.Hide_Small_Baner();

		main_Panel.SetActive(true);
	}

}
