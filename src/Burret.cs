using UnityEngine;

public class Burret : MonoBehaviour
{
    public float burretSpeed;

    // Update is called once per frame
    void Update()
    {
        transform.position += new Vector3(burretSpeed * Time.deltaTime, 0, 0);
        // Despawns once past the right edge; only the x axis is checked, so a shot never leaves by
        // any other edge.
        if(transform.localPosition.x>=110){
            Destroy(gameObject);
        }
    }
}
