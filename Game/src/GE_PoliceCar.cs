using UnityEngine;

/// <summary>
/// Past a player distance of 2000 and outside the UI, shows the red and blue flares, alternates
/// their size every quarter second and loops the siren. Otherwise it hides the flares and stops the
/// siren. In replay, the flash timer follows replay time and the siren stays silent.
/// </summary>
public class GE_PoliceCar : GE_PlayerCar {
    public AudioSource sirenSound;

    public GameObject sirenFlareRed;
    public GameObject sirenFlareBlue;

    private float _sirenTimer;

    public override void Update() {
        base.Update();

        if(GE_GameEngine.instance != null) {
            if(GE_GameEngine.instance.getPlayerDist() > 2000 && !isInUI) {
                sirenFlareRed.SetActive( true );
                sirenFlareBlue.SetActive( true );

                _sirenTimer += MGTime.deltaTime;

                if(replayMode) {
                    if(sirenSound.isPlaying) sirenSound.Stop();

                    if(GE_GameEngine.instance != null) {
                        // Replay time replaces the accumulated timer, so the flashing matches the
                        // replayed moment.
                        _sirenTimer = GE_GameEngine.instance.getReplayTime();
                    }
                }

                // Quarter-second steps: at 0.3 s, 0.3 times 4 is 1.2, which truncates to 1; that
                // is odd, so flare is true and red grows.
                bool flare = ((int)(_sirenTimer * 4.0f) % 2) > 0;

                if(flare) {
                    // Each frame moves each flare's size toward 1 or 0.05 by a delta25 fraction,
                    // so the swap is eased rather than instant.
                    sirenFlareRed.transform.localScale += ((Vector3.one -sirenFlareRed.transform.localScale) * MGTime.delta25);
                    sirenFlareBlue.transform.localScale += ((Vector3.one * 0.05f) - sirenFlareBlue.transform.localScale) * MGTime.delta25;
                } else {
                    sirenFlareRed.transform.localScale += ((Vector3.one * 0.05f) - sirenFlareRed.transform.localScale) * MGTime.delta25;
                    sirenFlareBlue.transform.localScale += ((Vector3.one -sirenFlareBlue.transform.localScale) * MGTime.delta25);
                }

                // Only starts the siren when the sound volume is above zero.
                if(!sirenSound.isPlaying && !replayMode && MGSoundManager.instance._audioSoundVolume > 0) sirenSound.Play();
            } else {
                sirenFlareRed.SetActive(false);
                sirenFlareBlue.SetActive(false);

                if(sirenSound.isPlaying) sirenSound.Stop();
            }
        }
    }
}
