/*
 * Shows a counter in this object's Text, starting from zero and rising by one each time Spin runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChasAmmount : MonoBehaviour
{
    Text cantidad;
    public int maxAmmount;
    private int cantidadActual;
    // Use this for initialization
    void Start()
    {
        cantidad = GetComponent<Text>();
    }

    void Spin()
    {
        cantidadActual++;
        cantidad.text = cantidadActual.ToString();
    }
}
