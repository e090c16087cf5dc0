using UnityEngine;

public class Actor_PlayerMovementControl_Ben : Actor_PlayerMovementControl
{
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // If in decibel puzzle, move slower and jump less high.
        if(DecibelPuzzle.inPuzzle)
        {
            // Inside the puzzle the player moves at 85% speed and jumps 70% as high; outside, both
            // return to normal each frame.
            _movementSpeedModifier = 0.85f;
            _jumpHeightModifier = 0.7f;
        }
        else
        {
            _movementSpeedModifier = 1f;
            _jumpHeightModifier = 1f;
        }
    }
}
