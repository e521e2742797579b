/*
 * Plays a short cutscene when a door opens. AI is paused and each local player's main camera pans
 * to the door with controls locked. The door halves then slide apart and the collider is dropped,
 * the cameras pan back, and finally control and AI are restored. All three coroutines start
 * together, so their delays count from the OpenDoor call.
 */
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using Assets.Scripts.Helpers;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameplayDoor : MonoBehaviour
{
    [SerializeField] private GameObject _doorLeft;
    [SerializeField] private GameObject _doorRight;
    [SerializeField] private SpriteRenderer _frame;
    [SerializeField] private Sprite _frameOpenSprite;
    [SerializeField] private Collider2D _collider;

    public void OpenDoor()
    {
        GameManager.Instance.AiAgressionEnabled = false;
        GameManager.Instance.AiMovementEnabled = false;

        MoveCamera();

        // Timeline: the camera pan ends at 1.5s, the doors slide from 1.5s to 2.5s, and the camera
        // return runs from 2.5s to 4s, when controls come back.
        StartCoroutine(SlideDoors(1.5f));
        StartCoroutine(ReturnCamera(2.5f));
        StartCoroutine(FinishCameraMove(4f));
    }

    private void MoveCamera()
    {
        foreach (KeyValuePair<int, PlayerData> playerData in GameManager.Instance.LocalActualPlayers)
        {
            playerData.Value.BotBehaviour.gameObject.GetComponent<CameraFollow>().DisableCameraFollow(3f);
            playerData.Value.BotBehaviour.HudManager.ControlsDisabledForChat = true;
            iTween.MoveTo(playerData.Value.BotBehaviour.Camera.transform.Find("Main Camera").gameObject, transform.position, 1.5f);
        }
    }

    private IEnumerator SlideDoors(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Each half moves 2.375 units outward horizontally over one second, keeping its height.
        iTween.MoveTo(_doorLeft, new Vector2(_doorLeft.transform.position.x - 2.375f, _doorLeft.transform.position.y), 1);
        iTween.MoveTo(_doorRight, new Vector2(_doorRight.transform.position.x + 2.375f, _doorRight.transform.position.y), 1);
        // Disabling the collider is what actually lets bots through; the slide is visual.
        _collider.enabled = false;
    }

    private IEnumerator ReturnCamera(float delay)
    {
        yield return new WaitForSeconds(delay);
        foreach (KeyValuePair<int, PlayerData> playerData in GameManager.Instance.LocalActualPlayers)
        {
            // The target is the bot's position read at 2.5s, not a moving follow.
            iTween.MoveTo(playerData.Value.BotBehaviour.Camera.transform.Find("Main Camera").gameObject, playerData.Value.BotBehaviour.gameObject.transform.position, 1.5f);
        }
    }

    private IEnumerator FinishCameraMove(float delay)
    {
        yield return new WaitForSeconds(delay);
        foreach (KeyValuePair<int, PlayerData> playerData in GameManager.Instance.LocalActualPlayers)
        {
            playerData.Value.BotBehaviour.HudManager.ControlsDisabledForChat = false;
        }

        GameManager.Instance.AiAgressionEnabled = true;
        GameManager.Instance.AiMovementEnabled = true;
    }
}
