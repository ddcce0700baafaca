/*
 * Adds each Pixel-tagged collider entering this trigger to m_pixelItem's neighbour list.
 */
using UnityEngine;

public class PixelItemCol : MonoBehaviour {

	public PixelItem m_pixelItem;

	private void OnTriggerEnter(Collider other)
	{
		if(other.transform.tag == "Pixel")
		{
			m_pixelItem.AddNearItem (other.gameObject.GetComponent<PixelItem> ());
		}
	}
}
