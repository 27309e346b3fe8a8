/*
 * On start, tweens Platform's x to positionX over time seconds with the chosen ease, and loops
 * forever, restarting from the start position each cycle.
 */
using UnityEngine;
using DG.Tweening;

public class Platform_Moving_X_Controller_K : MonoBehaviour
{

    [Header("Об'ект для взаимодействия")]
    public GameObject Platform;
    [Header("Скорость перемещения")]
    public float time;

    [Header("куда переместить по х")]
    public float positionX;

    [Header("Ease методы")]
    public Ease easyMethodTween;

    void Start()
    {
        Platform.transform.DOMoveX(positionX, time).SetLoops(-1).SetEase(easyMethodTween);
    }

}
