/*
 * Sets a UI Image's fill each frame from the health of an assigned machine, using its Catapult or
 * SiegeTower component, or a gate value on the Catapult divided by 10.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {
	private Image image;
	public GameObject machine;
	Catapult health;
	SiegeTower health2;
	public bool gate;
	public bool siegeTower;
	
	void Start () {
		image = GetComponent<Image> ();
		if (!siegeTower) {
			health = machine.GetComponent<Catapult>();
		}
		else{
			health2 = machine.GetComponent<SiegeTower>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!gate && !siegeTower) {
			image.fillAmount = health.currentHealth / health.maxHealth;
		}
		
		if (!gate && siegeTower) {
			image.fillAmount = health2.currentHealth / health2.maxHealth;
		}
		
		// Reads gateHealth from the Catapult component; a gateHealth of 5 fills half the bar.
		if (gate) {
			image.fillAmount = health.gateHealth/10;
		}
	}
}
