/*
 * Holds a quantity setting for each of four entity categories, starting from defaults. It writes
 * them to PlayerPrefs as integers under four fixed keys and reads them back. SetSaveData and
 * LoadSaveData must use the same keys and casts.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class LevelGenerationEditor
{
    private const string Q_SMALLERPLANETS = "qsmallerplanets";
    private const string Q_LARGERPLANETS = "qlargerplanets";
    private const string Q_STARS = "qstars";
    private const string Q_ANOMALIES = "qanomalies";

    public enum EntityCategory
    {
        SmallerPlanets,
        LargerPlanets,
        Stars,
        Anomalies
    }

    public Dictionary<EntityCategory, Quantity> entityQuantities
        = new Dictionary<EntityCategory, Quantity>();

    /// <summary>
    /// Defaults are some smaller planets, larger planets and stars, and no anomalies; LoadSaveData
    /// overwrites them only when a save exists.
    /// </summary>
    public LevelGenerationEditor()
    {
        entityQuantities.Add(EntityCategory.SmallerPlanets, Quantity.SOME);
        entityQuantities.Add(EntityCategory.LargerPlanets, Quantity.SOME);
        entityQuantities.Add(EntityCategory.Stars, Quantity.SOME);
        entityQuantities.Add(EntityCategory.Anomalies, Quantity.NONE);
    }

    public void SetSaveData()
    {
        // Enum values are stored as their integers, so reordering Quantity changes the meaning of
        // saved data.
        PlayerPrefs.SetInt(Q_SMALLERPLANETS, (int)entityQuantities[EntityCategory.SmallerPlanets]);
        PlayerPrefs.SetInt(Q_LARGERPLANETS, (int)entityQuantities[EntityCategory.LargerPlanets]);
        PlayerPrefs.SetInt(Q_STARS, (int)entityQuantities[EntityCategory.Stars]);
        PlayerPrefs.SetInt(Q_ANOMALIES, (int)entityQuantities[EntityCategory.Anomalies]);
    }

    public void LoadSaveData()
    {
        // SetSaveData writes all four keys together, so the first key stands for all of them. If
        // another key were absent, GetInt would return 0 for it.
        if (PlayerPrefs.HasKey(Q_SMALLERPLANETS))
        {
            // The cast back to the enum does not validate, so an integer outside Quantity's
            // members stays as an undefined value.
            entityQuantities[EntityCategory.SmallerPlanets] = (Quantity)PlayerPrefs.GetInt(Q_SMALLERPLANETS);
            entityQuantities[EntityCategory.LargerPlanets] = (Quantity)PlayerPrefs.GetInt(Q_LARGERPLANETS);
            entityQuantities[EntityCategory.Stars] = (Quantity)PlayerPrefs.GetInt(Q_STARS);
            entityQuantities[EntityCategory.Anomalies] = (Quantity)PlayerPrefs.GetInt(Q_ANOMALIES);
        }
    }
}
