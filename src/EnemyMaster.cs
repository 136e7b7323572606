using UnityEngine;

public class EnemyMaster : MonoBehaviour
{
    public GameObject[] enemys;
    public Vector2 spawnPosRange;

    // Start is called before the first frame update
    void Start()
    {
        // Picks the group's spawn height once, from spawnPosRange.x to spawnPosRange.y.
        transform.position = new Vector3(transform.position.x, Random.Range(spawnPosRange.x, spawnPosRange.y),0);
    }

    // Update is called once per frame
    void Update()
    {
        // A null slot counts as destroyed, so the group removes itself once every enemy in it is
        // gone, or once the game is over.
        bool dest = true;
        for(int n=0; n<enemys.Length; n++){
            if(enemys[n]){
                dest = false;
                break;
            }
        }

        if (dest || MainSystem.life <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
