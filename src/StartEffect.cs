using UnityEngine;

public class StartEffect : MonoBehaviour
{
    public GameObject obj;
    // Start is called before the first frame update
    void Start()
    {
        // Effect waits for the countdown, then the object removes itself ten seconds later.
        FindObjectOfType<HudManager>().countStart += OnEffect;
    }

    void OnEffect()
    {
        obj.SetActive(true);
        Destroy(gameObject, 10f);
    }
}
