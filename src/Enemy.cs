/*
 * Moves an enemy left each frame. Mode 0 moves it straight; modes 1 and 2 move it along a shallow
 * diagonal up or down. It is destroyed once it passes the left edge, and in mode 0 it cycles its
 * sprite. Its BoxCollider2D is switched on once it is left of local x -10. When it touches a
 * Player or Burret tagged collider, it uses MainSystem's static life and score. A player hit costs
 * one life, and a bullet hit destroys the bullet. Either kind of hit adds 1000 points and removes
 * the enemy.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    public int mode;
    public float speed;

    public int playerAnimationArray;
    public Sprite[] playerSprite;
    public float PLAYER_ANIMATION_TIME;
    public float playerAnimationTime;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        Vector2 direction = Vector2.zero;
        switch (mode)
        {
            case 0:
                transform.position += new Vector3(speed * Time.deltaTime * -1, 0f, 0f);
                break;
            case 1:
                // (3,1) normalized is about (0.949, 0.316), so the enemy keeps its full speed
                // while rising one unit for every three units it moves left; mode 2 mirrors this
                // downward.
                direction = new Vector2(3, 1).normalized;
                transform.position += new Vector3(speed * Time.deltaTime * -1 * direction.x, speed * Time.deltaTime * direction.y, 0f);
                break;
            case 2:
                direction = new Vector2(3, -1).normalized;
                transform.position += new Vector3(speed * Time.deltaTime * -1 * direction.x, speed * Time.deltaTime * direction.y, 0f);
                break;
        }

        if (transform.localPosition.x <= -230)
        {
            Debug.Log("Enemy destroy");
            Destroy(this.gameObject);
        }

        if(mode==0){
            playerAnimationTime += Time.deltaTime;
            if (playerAnimationTime >= PLAYER_ANIMATION_TIME)
            {
                // Subtracting instead of zeroing carries the leftover time into the next frame, so
                // uneven frame times don't slow the animation.
                playerAnimationTime -= PLAYER_ANIMATION_TIME;
                playerAnimationArray++;
                if (playerAnimationArray >= playerSprite.Length)
                {
                    playerAnimationArray = 0;
                }

                GetComponent<Image>().sprite = playerSprite[playerAnimationArray];
            }
        }

        if(transform.localPosition.x <= -10f){
            GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.tag == "Player")
        {
            MainSystem.life--;
        }

        if(col.transform.tag == "Burret"){
            Destroy(col.gameObject);
        }

        // A player collision also awards the 1000 points and destroys the enemy, the same as a
        // bullet hit.
        if (col.transform.tag == "Player" || col.transform.tag=="Burret")
        {
            MainSystem.score+=1000;
            Destroy(this.gameObject);
        }
    }
}
