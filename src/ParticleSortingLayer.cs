/*
 * Applies the inspector-set sorting layer and order to the renderer of this object's particle
 * system once at start, skipping the layer name when it is null.
 */
using UnityEngine;
using System.Diagnostics.Contracts;

public class ParticleSortingLayer : MonoBehaviour
{
    public string sortingLayer;
    public int sortingOrder;

    // Use this for initialization
	void Start ()
	{
	    if (sortingLayer != null)
	    {
            GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = sortingLayer;
	    }
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = sortingOrder;
	}
}
