/*
 * Stretches two bar images between the screen corners and the options button, treating
 * rectTransform positions as screen pixels measured against Screen.width. Start and Update run the
 * same layout, so the bars follow later changes in resolution or button size.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasFixer : MonoBehaviour {

    public Image partecitaDerecha;
    public Image partecitaIzquierda;
    public Image cornerDerecha;
    public Image cornerIzquierda;

    public Button OptionsButton;

	// Use this for initialization
	void Start () {
        float y;
        float x;
        // The left bar starts at the left corner's right edge and ends at the button's left edge.
        // For example, a corner at x 100 with width 50 and a button centred at 400 with width 100
        // give a start of 150 and a width of 400 - 150 - 50 = 200.
        x = cornerIzquierda.rectTransform.position.x + cornerIzquierda.rectTransform.rect.width;
        y = cornerIzquierda.rectTransform.position.y ;
        RectTransform optionsRT = OptionsButton.GetComponent<RectTransform>();

        partecitaIzquierda.rectTransform.anchoredPosition = new Vector2(x  , y );
        float anchura = optionsRT.position.x - x - optionsRT.sizeDelta.x / 2f;
        partecitaIzquierda.rectTransform.sizeDelta = new Vector2(anchura, partecitaIzquierda.rectTransform.sizeDelta.y);

        // The right bar is measured from the screen's right edge, hence the negated anchored x.
        // With Screen.width 800 and a corner at 700 with width 50, x is 150 and the width is 800 -
        // 150 - 450 = 200, matching the left bar.
        x = Screen.width -cornerDerecha.rectTransform.position.x + cornerDerecha.rectTransform.rect.width;
        y = optionsRT.position.y + 1;

        partecitaDerecha.rectTransform.anchoredPosition = new Vector2(- x, y);
        anchura = Screen.width - x - (optionsRT.position.x + optionsRT.sizeDelta.x / 2f);
        partecitaDerecha.rectTransform.sizeDelta = new Vector2(anchura, partecitaDerecha.rectTransform.sizeDelta.y);
	}
	
	// Update is called once per frame
	void Update () {
        float y;
        float x;
        x = cornerIzquierda.rectTransform.position.x + cornerIzquierda.rectTransform.rect.width;
        y = cornerIzquierda.rectTransform.position.y ;
        RectTransform optionsRT = OptionsButton.GetComponent<RectTransform>();

        partecitaIzquierda.rectTransform.anchoredPosition = new Vector2(x  , y );
        float anchura = optionsRT.position.x - x - optionsRT.sizeDelta.x / 2f;
        partecitaIzquierda.rectTransform.sizeDelta = new Vector2(anchura, partecitaIzquierda.rectTransform.sizeDelta.y);

        x = Screen.width - cornerDerecha.rectTransform.position.x + cornerDerecha.rectTransform.rect.width;
        y = optionsRT.position.y + 1;

        partecitaDerecha.rectTransform.anchoredPosition = new Vector2(- x, y);
        anchura = Screen.width - x - (optionsRT.position.x + optionsRT.sizeDelta.x / 2f);
        partecitaDerecha.rectTransform.sizeDelta = new Vector2(anchura, partecitaDerecha.rectTransform.sizeDelta.y);
	}
}
