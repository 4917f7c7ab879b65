/*
 * Shows a value from 0 to 1 as a bar that eases toward fillAmount each frame, either through the
 * Image fill or by scaling its width from originSize. An optional fader pulses while the value is
 * below a quarter. FillRaw sets the value at once, without easing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Индикатор здоровья или энергии, отображается как прямоугольник, меняющий длину
/// </summary>
public class StatBar : MonoBehaviour
{
    public Image bar;
    public Image fader;
    public Image icon;

    public Text timer;

    public float startTime;
    public float endTime;

    Coroutine faderCoroutine;

    public Vector2 originSize;

    float faderTimer = 0;

    // увеличение длины полоски
    [Range(0, 1)]
    public float fillAmount = 1.0f;
    public bool disableParentObject = true;
    float lerpingFillAmount = 1f;

    void Awake()
    {
        lerpingFillAmount = fillAmount;
        // A zero origin size in the inspector means the bar's own size at startup is taken as full
        // width.
        if (originSize.x == 0 || originSize.y == 0)
        { 
            originSize = bar.rectTransform.sizeDelta;
        }

        if (timer != null)
        {
            startTime = Time.time;
        }
    }

    void Update()
    {
        // плавное увеличение
        lerpingFillAmount = Mathf.Lerp(lerpingFillAmount, fillAmount, Time.unscaledDeltaTime*8);
        switch (bar.type)
        {
            // зум меняется на случай если изображение сжато-растянуто
            case Image.Type.Filled:
                bar.fillAmount = lerpingFillAmount;
                break;
            case Image.Type.Simple:
            default:
                Vector2 resizing = bar.rectTransform.sizeDelta;
                resizing.x = lerpingFillAmount * originSize.x;
                bar.rectTransform.sizeDelta = resizing;
                break;
        }

        if (fader != null)
        {
            UpdateFader();
        }
    }

    private void UpdateFader()
    {
        // фэйдер когда мало осталось
        if (fillAmount < 0.25f)
        {
            faderTimer += Time.unscaledDeltaTime;
            // Wrapping at pi keeps the sine non-negative, so alpha rises from 0.5 to 1 and back,
            // one pulse about every 3.14 seconds.
            if (faderTimer >= Mathf.PI)
            {
                faderTimer -= Mathf.PI;
            }
            Color faderColor = Color.white;
            faderColor.a = Mathf.Sin(faderTimer)/2f + 0.5f;
            fader.color = faderColor;
        }
        else
        {
            fader.color = Color.white;
        }
    }

    public void FillRaw(float fillValue)
    {
        if (originSize.x == 0 || originSize.y == 0)
        {
            originSize = bar.rectTransform.sizeDelta;
        }

        // A filled bar shows the value by its fill alone, which Update sets.
        if (bar.type != Image.Type.Filled)
        {
            Vector2 resizing = bar.rectTransform.sizeDelta;
            resizing.x = fillValue * originSize.x;
            bar.rectTransform.sizeDelta = resizing;
        }

        // Setting both values equal stops Update from easing afterwards.
        lerpingFillAmount = fillValue;
        fillAmount = fillValue;
    }
}
