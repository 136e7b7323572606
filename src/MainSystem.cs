/*
 * Runs the main game loop. It moves the player with the arrow keys inside a ±88 by ±46 local box
 * and spawns a random enemy master on a shrinking interval. It also draws the life icons, animates
 * the player sprite and fires bullets on Space with a cooldown. Each frame it scrolls the
 * background textures and shows the score. When life reaches zero it shows the game-over object,
 * and Return resets the game through Ini. life and score are static, so Enemy changes them
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainSystem : MonoBehaviour
{
    public static int life = 3;
    public static int score = 0;

    public GameObject player;
    public GameObject[] enemyMasters;
    public GameObject enemyParent;

    public float enemyInsTime;
    public float ENEMY_INS_TIME;
    public float insTimePer;

    public Text textScore;
    public GameObject gameover;
    public Image[] lifes;
    public Sprite[] lifeSprits;

    public float moveSpeed;

    public int playerAnimationArray;
    public Sprite[] playerSprite;
    public float PLAYER_ANIMATION_TIME;
    public float playerAnimationTime;

    public GameObject burretPrefab;
    public GameObject burretParent;
    public float shotDeray;
    public float SHOT_DERAY;

    public GameObject[] backGround;
    public Vector2[] backGroundOffset;
    public float scrollSpeed;

    void Start()
    {
        Ini();

        for(int n = 0; n<backGround.Length; n++){
            // The starting offsets come from each Image's material, so scrolling continues from
            // the texture's current offset. backGroundOffset needs at least as many entries as
            // backGround.
            backGroundOffset[n] = backGround[n].GetComponent<Image>().material.GetTextureOffset("_MainTex");
        }

        Screen.SetResolution(200, 112, false);
    }

    void Update()
    {

        //プレイヤー移動
        Vector3 playerPos = player.GetComponent<RectTransform>().localPosition;
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            playerPos.x += -1 * moveSpeed * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            playerPos.x += 1 * moveSpeed * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            playerPos.y += 1 * moveSpeed * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            playerPos.y += -1 * moveSpeed * Time.deltaTime;
        }

        // Clamping runs after all four keys are applied, so diagonal input cannot carry the player
        // past an edge.
        if (playerPos.x < -88)
        {
            playerPos.x = -88;
        }
        if (playerPos.x > 88)
        {
            playerPos.x = 88;
        }
        if (playerPos.y < -46)
        {
            playerPos.y = -46;
        }
        if (playerPos.y > 46)
        {
            playerPos.y = 46;
        }
        player.GetComponent<RectTransform>().localPosition = playerPos;

        //敵生成
        enemyInsTime += Time.deltaTime;
        if(enemyInsTime >= ENEMY_INS_TIME){
            enemyInsTime -= ENEMY_INS_TIME;
            // With 1.0 and insTimePer 0.9, the interval becomes 0.9, then 0.81, then 0.729, which
            // is rounded up to 0.73. Shrinking stops at the first value of 0.4 or less.
            if (ENEMY_INS_TIME > 0.4f)
            {
                ENEMY_INS_TIME *= insTimePer;
                ENEMY_INS_TIME = Mathf.Ceil(ENEMY_INS_TIME*100) / 100;
            }

            Instantiate(enemyMasters[Random.Range(0, enemyMasters.Length)], enemyParent.transform);
        }

        //ライフ表示
        for (int n = 0; n < lifes.Length; n++)
        {
            // Icon n shows lifeSprits[1] when life is n or less. With life 2 and three icons,
            // icons 0 and 1 use lifeSprits[0] and icon 2 uses lifeSprits[1].
            if (life <= n)
            {
                lifes[n].sprite = lifeSprits[1];
            }
            else
            {
                lifes[n].sprite = lifeSprits[0];
            }
        }

        playerAnimationTime += Time.deltaTime;
        if (playerAnimationTime >= PLAYER_ANIMATION_TIME)
        {
            playerAnimationTime -= PLAYER_ANIMATION_TIME;
            playerAnimationArray++;
            if (playerAnimationArray >= playerSprite.Length)
            {
                playerAnimationArray = 0;
            }

            player.GetComponent<Image>().sprite = playerSprite[playerAnimationArray];
        }

        // The cooldown is added rather than set, so time that ran past zero carries over. Holding
        // Space then averages one shot per SHOT_DERAY.
        if(Input.GetKey(KeyCode.Space) && shotDeray<=0){
            shotDeray += SHOT_DERAY;
            GameObject ins = Instantiate(burretPrefab, burretParent.transform);
            ins.transform.position = player.transform.position;
        }

        if(shotDeray>0){
            shotDeray -= Time.deltaTime;
        }

        for (int n = 0; n < backGround.Length; n++){
            backGroundOffset[n] += new Vector2(Time.deltaTime * scrollSpeed, 0f);
            // Subtracting one keeps each offset below 1 for the repeating texture, so the values
            // don't grow without limit.
            if(backGroundOffset[n].x>=1){
                backGroundOffset[n] += new Vector2(-1, 0f);
            }
            backGround[n].GetComponent<Image>().material.SetTextureOffset("_MainTex", backGroundOffset[n]);
        }

        textScore.text = score.ToString();

        if(life <= 0){
            gameover.SetActive(true);
            if (Input.GetKey(KeyCode.Return)){
                gameover.SetActive(false);
                Ini();
            }
        }
    }

    void Ini(){
        life = 3;
        score = 0;
        // Setting the timer to the full interval makes an enemy spawn on the next Update.
        // ENEMY_INS_TIME itself keeps any shrunken value.
        enemyInsTime = ENEMY_INS_TIME;

    }
}
