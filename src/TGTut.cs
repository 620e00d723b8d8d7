using DG.Tweening;
using UnityEngine;

/// <summary>
/// The tutorial overlay: while it shows, the hand taps in a loop. EndAnimate stops it and puts the
/// hand back.
/// </summary>
public class TGTut : MonoBehaviour
{
    public Transform hand;
    public Sequence playingSeq;

    private Vector3 handOriginalPos;
    private Vector3 handOriginalScale;
    private bool hasOriginal;

    void OnEnable()
    {
        EndAnimate();

        playingSeq = DOTween.Sequence();
        // The hand moves down a little, presses, and moves back.
        playingSeq.Append(hand.DOLocalMoveY(handOriginalPos.y - 30f, 0.4f).SetEase(Ease.OutSine));
        playingSeq.Append(hand.DOScale(handOriginalScale * 0.85f, 0.15f));
        playingSeq.Append(hand.DOScale(handOriginalScale, 0.15f));
        playingSeq.Append(hand.DOLocalMoveY(handOriginalPos.y, 0.4f).SetEase(Ease.InSine));
        playingSeq.AppendInterval(0.3f);
        playingSeq.SetLoops(-1);
    }

    public void EndAnimate()
    {
        if (playingSeq != null)
        {
            playingSeq.Kill(false);
        }

        // The first call records where the hand rests; later calls put it back there.
        if (!hasOriginal)
        {
            handOriginalPos = hand.localPosition;
            handOriginalScale = hand.localScale;
            hasOriginal = true;
        }
        hand.localPosition = handOriginalPos;
        hand.localScale = handOriginalScale;
    }
}
