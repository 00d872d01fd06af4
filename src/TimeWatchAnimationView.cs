using UnityEngine;
using UnityEngine.UI;

public class TimeWatchAnimationView : MonoBehaviour
{
    private bool _timeCounting = false;
    private Button _parentButton;
    private Image _myImage;
    private Vector3 _scale;
    private int		_qtde;

    public void StartTime(float time, int quantity)
    {
        _myImage = GetComponent<Image>();
        _scale = _myImage.rectTransform.localScale;
        // With time of 0 or less, the image stays hidden and timeCounting stays false.
        if (time > 0)
        {
            _timeCounting = true;
            _parentButton = transform.parent.GetComponent<Button>();
            _qtde = quantity;
            // Fill drains from 1 to 0 over the given time. When it completes, timeCounting clears and
            // the image is hidden.
            iTween.ValueTo(_myImage.gameObject, iTween.Hash("from", 1, "to", 0, "time", time, "onupdate", "changeWatchAnimation", "onComplete", "finishWatchAnimation", "onCompleteTarget", gameObject));
            _myImage.gameObject.SetActive(true);
        }
    }

    void changeWatchAnimation(float newValue)
    {
        _myImage.fillAmount = newValue;
    }

    public bool timeCounting
    {
        get { return _timeCounting; }
    }


    public void finishWatchAnimation()
    {
        _timeCounting = false;
        _myImage.gameObject.SetActive(false);
    }
}
