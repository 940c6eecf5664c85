/*
 * Handles the player's match light. Pressing E toggles it. While it is lit, the player light
 * flickers, a UI image fills as a countdown, and once deathTime has passed the cat is sent to eat
 * the player. TurnOnOffLight switches the lights, animator flag, rig weight and match visibility
 * together, and restarts the countdown each time the match is lit.
 */
using System;
using UnityEngine;
using UnityEngine.Animations.Rigging;

using UnityEngine.UI;
using Random = UnityEngine.Random;


public class FireController : MonoBehaviour
{
    [SerializeField] private Light playerPointLight;
    [SerializeField] private Light backGroundPointLight;
    [SerializeField] private Light backGroundLight;
    [SerializeField] private GameObject match;
    [SerializeField] private GameObject rigObj;
    [SerializeField] private float changeIntensityTime;
    [SerializeField] private float deathTime;
    
    //timers
    [SerializeField] private Image timer;
    
    
    private PlayerController _playerController;
    private Animator _animator;
    private bool _lightOn;
    private float _lastChangeIntensityTime;
    private float _startDieByCatTime;
    private float _dieByCatTime;

    //rigging
    private Rig rig;
    
    private void Start()
    {
        _playerController = GetComponent<PlayerController>();
        _animator = GetComponent<Animator>();
        rig = rigObj.GetComponent<Rig>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            TurnOnOffLight();
        }
        
        if (_lightOn)
        {
            // The intensity gets a new random value every changeIntensityTime seconds, which makes
            // the light flicker.
            if (Time.time > _lastChangeIntensityTime)
            {
                _lastChangeIntensityTime = Time.time + changeIntensityTime;
                playerPointLight.intensity = Random.Range(2.2f, 2.5f);
            }
        }

        if (_lightOn)
        {
            // InverseLerp is clamped to 0..1. For example, with deathTime 10, four seconds after
            // lighting the timer shows 0.4.
            timer.fillAmount = Mathf.InverseLerp(_startDieByCatTime, _dieByCatTime, Time.time);
        }

        // After DieByCat, the light is turned off, so this branch cannot fire again until the
        // match is relit.
        if (_lightOn && Time.time > _dieByCatTime)
        {
            _playerController.DieByCat();
            TurnOnOffLight();
        }
    }

    private void TurnOnOffLight()
    {
        if (_lightOn)
        {
            playerPointLight.intensity = 0;
            backGroundLight.intensity = 0;
            backGroundPointLight.intensity = 0;
            _lightOn = false;
            
            //timers
            timer.fillAmount = 0;
            
            _animator.SetBool("hasMatch", false);
            // Weight 0 removes the rig's effect on the pose, and the 1 set when lighting applies
            // it fully.
            rig.weight = 0;
            match.SetActive(false);
        }
        else
        {
            playerPointLight.intensity = Random.Range(2.2f, 2.5f);
            backGroundLight.intensity = 0.02f;
            backGroundPointLight.intensity = 4f;
            _lightOn = true;
            _animator.SetBool("hasMatch", true);
            rig.weight = 1;
            match.SetActive(true);

            // Relighting restarts the countdown from zero.
            _startDieByCatTime = Time.time;
            _dieByCatTime = Time.time + deathTime;
        }
    }
}
