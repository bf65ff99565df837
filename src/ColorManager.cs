/*
 * Keeps the current domino colour, drives the colour palette animation and maps 1-based colour
 * numbers to materials. Picking a colour updates the preview image from the palette swatch named
 * "Color {n}". It then either recolours and saves every selected domino or, with nothing selected,
 * makes that colour the one for new dominoes, and finally toggles the palette.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ColorManager : MonoBehaviour
{
    public static ColorManager instance;
    /// <summary>
    /// 1-based: colour n uses dominoMaterials[n - 1], so 0 or less is not a valid colour.
    /// </summary>
    public int selectedColor = 1;
    public Animator colorAnimator;
    public Material[] dominoMaterials;
    public Image colorImage;

    private bool isShowing;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start() {
        selectedColor = 1;
        SetColor(selectedColor);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowColors() {
        DominoManager.instance.Click();

        if (isShowing) {
            colorAnimator.SetBool("Show", false);
        }
        else {
            colorAnimator.SetBool("Show", true);
        }   

        isShowing = !isShowing;
    }

    public void SetColor(int c) {
        // Values below 1 are ignored and the preview keeps its current colour.
        if (c < 1) return;
        
        Image color = GameObject.Find($"Color {c}").transform.GetChild(0).GetComponent<Image>();
        colorImage.color = color.color;
    }

    public void SelectColor(int c) { 
        DominoManager.instance.Click();

        Image color = GameObject.Find($"Color {c}").transform.GetChild(0).GetComponent<Image>();
        colorImage.color = color.color;

        List<GameObject> selectedDominoes = SelectionManager.instance.selectedDominoes;
        if (selectedDominoes != null && selectedDominoes.Count > 0) {
            foreach (GameObject g in selectedDominoes) {
                DominoScript dominoScript = g.GetComponent<DominoScript>();
                dominoScript.SetColor(c);
                dominoScript.SaveState();
            }
        }
        else {
            // Only reached with no selection, so recolouring a selection leaves the colour for new
            // dominoes unchanged.
            selectedColor = c;
        }

        // Toggles the palette; after a pick made from the open palette, this closes it.
        ShowColors();
    }

    public Material GetSelectedMaterial() {
        return dominoMaterials[selectedColor - 1];
    }

    public Material GetMaterial(int n)
    {
        return dominoMaterials[n - 1];
    }
   
}
