/*
 * When a language loads, drops the materials whose names the localization marks as hidden, then
 * gives the renderer a random remaining material; removed materials stay out of the list on later
 * loads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Displays an ad banner with one of several materials to choose from.
/// </summary>
public class AdBanner : MonoBehaviour
{
    public List<Material> materials;

    private void OnEnable()
    {
        LanguageManager.OnLoadedLanguage += HandleOnLoadedLanguage;
    }

    private void OnDisable()
    {
        LanguageManager.OnLoadedLanguage -= HandleOnLoadedLanguage;
    }

    private void HandleOnLoadedLanguage()
    {
        // Iterating backwards means RemoveAt only shifts items that were already checked.
        for (int i = materials.Count - 1; i >= 0; i--)
        {
            // Any flag value other than the exact string true hides the matching material.
            if (Localization.Get("show-vg") != "true" && materials[i].name.ToLower().Contains("vgsporten"))
            {
                materials.RemoveAt(i);
            }
            else if (Localization.Get("show-raketspel") != "true" && materials[i].name.ToLower().Contains("raketspel"))
            {
                materials.RemoveAt(i);
            }
        }
        renderer.sharedMaterial = materials[Random.Range(0, materials.Count)];
    }
}
