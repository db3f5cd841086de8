/*
 * Logs the loader's failure message as an error for the local-model test.
 */
using System;
using UnityEngine;

public partial class TestLoadLocalModel
{
    // The loader could not load the model.
    private void ErrorHandle(Exception exception)
    {
        Debug.LogError("[TestLoadLocalModel] Load failed: " + exception.Message);
    }
}
