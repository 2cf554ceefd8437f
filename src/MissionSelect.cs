/*
 * A clickable mission marker that is half transparent until hovered. Hovering shows its text and
 * makes it opaque. A left click stores the level name on the Control object's ControlScript and
 * loads a fixed scene.
 */
using UnityEngine;

public class MissionSelect : MonoBehaviour {

	public string level;
	GameObject control;
	public Renderer render;
	public Color color;
	public GameObject text;
	// Use this for initialization
	void Start () 
	{
		
		control = GameObject.Find("Control");

		
		color.a = .5f;
		render.material.color = color;
	}
	
	// Update is called once per frame
	void Update () 
    {
			
	}

	void OnMouseOver() 
	{
		if (Input.GetMouseButtonDown(0) )
		{	
			// With an empty level a click does nothing, though the hover effects still work.
			if (level != string.Empty)
			{
				
				control.GetComponent<ControlScript>().level = level;
				
				Application.LoadLevel("TelsarelGames");
			}
		}
		if (text != null)
		{
			text.SetActive(true);
		}
		color.a = 1f;
		render.material.color = color;
	}
	void OnMouseExit()
	{
		if (text != null)
		{
			text.SetActive(false);
		}
		color.a = .5f;
		render.material.color = color;
	}
}
