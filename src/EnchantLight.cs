/*
 * Shrinks a 2D light's inner radius by disappearingStrength per second and removes the object
 * after destroyTime seconds.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class EnchantLight : MonoBehaviour
{
    public float destroyTime;
    public float disappearingStrength;
    private Light2D light2D;
    void Start()
    {
        light2D = GetComponent<Light2D>();
        Destroy(gameObject, destroyTime);
    }
    void Update()
    {
        light2D.pointLightInnerRadius -= disappearingStrength * Time.deltaTime;
    }
}
