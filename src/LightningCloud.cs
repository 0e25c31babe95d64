using UnityEngine;

/// <summary>
/// Drops an ElectricDrop every startReloadTime seconds until DestroyCloud runs after lifeTime.
/// </summary>
public class LightningCloud : MonoBehaviour
{
    public GameObject electricDrop; //goccia elettrica
    public float startReloadTime; //ciclo delle gocce
    public float lifeTime; //vita della nuvola
    private float reloadTime;

    private void Start()
    {
        reloadTime = startReloadTime;
        Invoke("DestroyCloud", lifeTime);

    }
    private void Update()
    {
        if (reloadTime <= 0) //se non c'è un timer di attesa ancora
        {
            //printa una goccia piu o meno a caso vicino alla nuvola
            Vector3 DropPos = new Vector3((transform.position.x + Random.Range(-1f, 1f)), transform.position.y, 0f);
            // A 180 degree turn points the drop's up axis down, so it falls. It spawns up to 1
            // unit left or right of the cloud.
            Instantiate(electricDrop, DropPos, Quaternion.Euler(0, 0, 180));
            reloadTime = startReloadTime;
        }
        else
        {
            reloadTime -= Time.deltaTime; //diminuzione timer
        }
    }
    private void DestroyCloud()
    {
        Destroy(gameObject); //distruzione
    }
}
