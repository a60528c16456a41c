using UnityEngine;

/// <summary>
/// The part of the cutter bomb that throws a ball or ragdoll lying on its cut line.
/// </summary>
public partial class BombRemote
{
    /// <summary>
    /// Set when this detonation has thrown what lay in reach.
    /// </summary>
    bool predictionDone;

    /// <summary>
    /// Called with fire while the bomb goes off: the first such call of a detonation has Explode
    /// throw the ball or ragdoll on the cut line. Called without fire while the bomb is placed, it
    /// readies the next detonation; no path is previewed, since TrajectoryPrediction keeps it off
    /// for these forward-only bombs. The bomb of a cannon shell has no thrower and throws nothing.
    /// </summary>
    void DoPrediction(bool fire)
    {
        if (inCannonBullet)
            return;

        if (!fire)
        {
            if (!isDetonated)
                predictionDone = false;
            return;
        }

        if (predictionDone)
            return;

        predictionDone = true;
        Explode();
    }
}
