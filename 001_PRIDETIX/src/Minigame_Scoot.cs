using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;

/// <summary>
/// Scooter run with a 3 2 1 GO countdown: the go events run when the countdown passes zero. The
/// countdown keeps falling to -1 so the HUD can show GO for a second.
/// </summary>
public class Minigame_Scoot : Minigame
{
    [SerializeField] private float _countdownLength = 3f;
    [SerializeField] private List<GameEventTrigger> _goEvents;

    public float countdownTimer { get; private set; }

    private void Awake()
    {
        countdownTimer = _countdownLength;
    }

    private void Update()
    {
        if (countdownTimer <= -1f) return;

        bool wasCounting = countdownTimer > 0f;
        countdownTimer -= Time.deltaTime;
        if (wasCounting && countdownTimer <= 0f)
        {
            GameEventManager.Execute(_goEvents);
        }
    }
}
