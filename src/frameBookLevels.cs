/*
 * Component with empty Start and Update methods; it adds no behaviour.
 */
using UnityEngine;

public class frameBookLevels : MonoBehaviour
{


    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
