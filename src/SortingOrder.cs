using UnityEngine;

public class SortingOrder : MonoBehaviour
{
    public int sortingOrder;
    	    
	void Start ()
	{
        // Objects without a renderer are skipped.
        if (renderer != null)
        {
            renderer.sortingOrder = sortingOrder;   
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
	}
}
