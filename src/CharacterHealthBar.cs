/*
 * Shows a world-space health bar over a character for a short time after each hit, heal or
 * respawn, and flashes it when health is low. Setup must run first: it stores the model, aims the
 * canvas at the main camera and subscribes to events that OnDestroy later removes. Each event
 * restarts ShowHPBAR, which refreshes the fill and danger flag and later hides the bar. Update
 * keeps the bar facing PointView and drives the flashing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CharacterHealthBar : MonoBehaviour
{
    CharModel charModel;
    CharControler charControler;
    Camera my_camera;
    Canvas canvas;
    public float timeShowHPBar;
    float _liveBarSize;
    public Transform pointView;
    public Image _liveBar;
    [HideInInspector]
    public int hpBar10;
    [HideInInspector]
    public bool danger;
    [HideInInspector]
    public bool damage;
    float timeColor;
    public float timeChangeColor;
    public Color32 color1;
    public Color32 color2;

    IEnumerator ShowHPBAR(int HP, bool isCritical)
    {
        if (!charModel.IsStealth)
            _liveBar.enabled = true;



        yield return new WaitForSeconds(0.1f);

        // The fill is hp over maxHP, cast to float so that 30 of 120 gives 0.25 rather than
        // integer 0.
        _liveBarSize = (float)charModel.health.hp / (float)charModel.health.maxHP;
        _liveBar.fillAmount = _liveBarSize;


        // maxHP / 10 is integer division. With a maxHP of 125 the threshold is 12, so hp 12
        // flashes and hp 13 does not.
        if (charModel.health.hp <= charModel.health.maxHP / 10)
        {
            danger = true;
        }
        else
        {
            danger = false;
            _liveBar.color = color1;
        }

        if (charModel.health.hp <= 0)
        {
            _liveBar.color = color1;
            danger = false;
            timeColor = 0;
            _liveBar.fillAmount = 0;
        }
        
        // Stealth may begin during the 0.1 s wait, so visibility is checked again here.
        if(charModel.IsStealth)
            _liveBar.enabled = false;


        yield return new WaitForSeconds(timeShowHPBar);

        // A newer hit or heal stops this one first, so the bar stays up for the latest.
        if (!danger && !damage)
        {
            _liveBar.enabled = false;
        }

    }

    /// <summary>
    /// Nothing starts it, so damage stays false unless set elsewhere.
    /// </summary>
    IEnumerator OnDamage()
    {
        damage = true;
        yield return new WaitForSeconds(0.2f);
        damage = false;
    }

    public void Setup(CharModel _charModel)
    {
        charModel = _charModel;
        charControler = _charModel.CharControler;
        my_camera = Camera.main;

        Debug.Log("Searching Char Model " + _charModel.NickName);

        canvas = GetComponent<Canvas>();

        pointView = my_camera.transform.Find("PointView").GetComponent<Transform>();
        _liveBar.enabled = false;
        canvas.worldCamera = my_camera;

        charModel.health.onDamageTaken += UpdateHealthBar;
        charModel.health.onHeal += UpdateHealthBar;

        charModel.onRespawn += RespawnObject;
    }

    void OnDestroy()
    {
        if (charModel != null)
        {
            charModel.health.onDamageTaken -= UpdateHealthBar;
            charModel.health.onHeal -= UpdateHealthBar;
            charModel.onRespawn -= RespawnObject;
        }
    }



    void Update()
    {
        if (pointView != null)
        {
            transform.LookAt(pointView);
        }

        if (danger)
        {
            ChangeColorHealthBar();
        }
    }

    void UpdateHealthBar(int HP, bool isCritical)
    {
        StopAllCoroutines();
        StartCoroutine(ShowHPBAR(HP, isCritical));
    }

    void RespawnObject()
    {
        StopAllCoroutines();
        StartCoroutine(ShowHPBAR(charModel.health.hp, false));
    }

    void ChangeColorHealthBar()
    {
        timeColor += Time.deltaTime;

        // One flash cycle lasts twice timeChangeColor: color2 for the first half, color1 for the
        // second. With timeChangeColor at 0.25, the colour flips every quarter second.
        if (timeColor > timeChangeColor)
        {
            _liveBar.color = color1;
        }
        else
        {
            _liveBar.color = color2;
        }

        if (timeColor > timeChangeColor * 2)
            timeColor = 0;
    }

}
