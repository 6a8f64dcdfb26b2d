/*
 * Animates a collected reward flying to its counter on the HUD. Start picks the HUD reference
 * point that matches the reward type and records the starting distance. Each Update moves the
 * object toward that point at speed units per second and shrinks it in proportion to the distance
 * left. On arrival it increments the matching total in GameOverUI, refreshes that text and
 * destroys itself.
 */
using UnityEngine;

public class RewardControl : MonoBehaviour {

    public Reward reward;     
    private GameOverUI gameOverUI;
    private Transform refPoint;
    public float speed;
    private float distance;
    private float currentDistance;
    private float sizeObj = 1;
    private bool calculateSize = true;

    // Use this for initialization
    void Start () {
        gameOverUI = FindObjectOfType<GameOverUI>();
        if (reward == Reward.GOLD) {
            refPoint = GameObject.Find("Canvas/Touch Controller/InfoStatus/RefGold").GetComponent<Transform>();
        }
        if (reward == Reward.GEM)
        {
            refPoint = GameObject.Find("Canvas/Touch Controller/InfoStatus/RefGem").GetComponent<Transform>();
        }
        if (reward == Reward.ENERGY)
        {
            refPoint = GameObject.Find("Canvas/Touch Controller/InfoStatus/RefGas").GetComponent<Transform>();
        }


        // The starting distance is the denominator of the scale ratio. If reward matches none of
        // the three branches above, refPoint is never assigned.
        distance = Vector3.Distance(transform.position, refPoint.position);
    }

    void Update()
    {
        float step = speed * Time.deltaTime;
        transform.position = Vector3.MoveTowards(transform.position, refPoint.position, step);
        currentDistance = Vector3.Distance(transform.position, refPoint.position);
        CalculateSize();
        // Arrival counts at one world unit rather than zero, so the counter updates just before
        // the object reaches the point.
        if (currentDistance <= 1) {            
            UpdateText();
            Destroy(this.gameObject);                       
        }
    }

    void CalculateSize() {        
        if (calculateSize)
        {
            // Scale is remaining distance over initial distance. For example, 6 units left of 10
            // gives 0.6.
            sizeObj = currentDistance / distance;
        }
        // Once the ratio drops below 0.5, it is clamped at 0.5 and never recomputed, so the pickup
        // stays at half size until it is destroyed.
        if (sizeObj < 0.5f) {
            calculateSize = false;
            sizeObj = 0.5f;            
        }
        transform.localScale = new Vector3(sizeObj, sizeObj, sizeObj );
    }

    void UpdateText() {
        if (reward == Reward.GOLD) {
            gameOverUI.totalGold ++;
            gameOverUI.textTotalGold.text = gameOverUI.totalGold.ToString();
        }
        if (reward == Reward.GEM)
        {
            gameOverUI.totalGem++;
            gameOverUI.textTotalGem.text = gameOverUI.totalGem.ToString();
        }
        if (reward == Reward.ENERGY)
        {
            gameOverUI.totalGas++;
            gameOverUI.textTotalGas.text = gameOverUI.totalGas.ToString();
        }
    }
}
