/*
 * Awake gathers the player rig's shared materials into groups, namely arms, skin, shirt, shield,
 * neck, socks and pants, together with the head and special-shield Switches, all looked up by
 * fixed child paths. country and backwards are configuration set in the Inspector. Because these
 * are shared materials, any change to them reaches every renderer that uses the same material
 * asset.
 */
using UnityEngine;

public class PlayerSkin : MonoBehaviour
{
	// Configuración

	public string country;

	public bool backwards;

	// -------------------------------
	// Referencias

	private Switch head;
	private Switch special_shield;

	private Material shirt;
	private Material[] pants;
	private Material shield;
	private Material[] skin;
	private Material[] socks;
	private Material[] socks2;
	private Material neck;
	private Material[] arms;


	void Awake()
	{
		// Only the first material slot of each arm renderer is taken.
		arms = new Material[] { transform.Find("body/armLeft/arm").renderer.sharedMaterials[0], transform.Find("body/armRight/arm").renderer.sharedMaterials[0] };
		// Covers both head variants, bald and head1, so either one shows the same skin.
		skin = new Material[] { 
			transform.Find("body/armLeft/forearm/forearm").renderer.sharedMaterial,
			transform.Find("body/armLeft/forearm/hand").renderer.sharedMaterial,
			transform.Find("body/armRight/forearm/forearm").renderer.sharedMaterial,
			transform.Find("body/armRight/forearm/hand").renderer.sharedMaterial,
			transform.Find("body/neck/neck").renderer.sharedMaterial,
			transform.Find("body/neck/head/head/bald/ear-left").renderer.sharedMaterial,
			transform.Find("body/neck/head/head/bald/ear-right").renderer.sharedMaterial,
			transform.Find("body/neck/head/head/bald/head").renderer.sharedMaterial,
			transform.Find("body/neck/head/head/head1/ear-left").renderer.sharedMaterial,
			transform.Find("body/neck/head/head/head1/ear-right").renderer.sharedMaterial,
			transform.Find("body/neck/head/head/head1/head").renderer.sharedMaterial,
			transform.Find("legs/legLeft/upperleg").renderer.sharedMaterial,
			transform.Find("legs/legLeft/leg/knee").renderer.sharedMaterial,
			transform.Find("legs/legRight/upperleg").renderer.sharedMaterial,
			transform.Find("legs/legRight/leg/knee").renderer.sharedMaterial
		};
		shirt = transform.Find("body/body").renderer.sharedMaterial;
		shield = transform.Find("body/body/shield").renderer.sharedMaterial;
		neck = transform.Find("body/neck/neck-shirt").renderer.sharedMaterial;
		// sock1 and sock3 are grouped apart from sock2 so the two sets can be coloured separately.
		socks = new Material[]
		{
			transform.Find("legs/legLeft/leg/sock1").renderer.sharedMaterial,
			transform.Find("legs/legLeft/leg/sock3").renderer.sharedMaterial,
			transform.Find("legs/legRight/leg/sock1").renderer.sharedMaterial,
			transform.Find("legs/legRight/leg/sock3").renderer.sharedMaterial
		};
		socks2 = new Material[]
		{
			transform.Find("legs/legLeft/leg/sock2").renderer.sharedMaterial,
			transform.Find("legs/legRight/leg/sock2").renderer.sharedMaterial
		};
		pants = new Material[]
		{
			transform.Find("legs/pants/pant1").renderer.sharedMaterial,
			transform.Find("legs/pants/pant2").renderer.sharedMaterial,
			transform.Find("legs/pants/pant3").renderer.sharedMaterial
		};

		// A missing child path makes Find return null, and Awake then throws.
		head = transform.Find("body/neck/head/head").GetComponent<Switch>();
		special_shield = transform.Find("body/body/special").GetComponent<Switch>();
	}

	void Start()
	{
	}
}
