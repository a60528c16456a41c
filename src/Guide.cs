/*
 * A Unity component that holds a label and a panel reference; its Start and Update are empty.
 */
using UnityEngine;
public class Guide : MonoBehaviour
{
    public UILabel label;
    public UIPanel panel;
    void Start()
    {
 
    }

    void Update()
    {
       
    }
}
