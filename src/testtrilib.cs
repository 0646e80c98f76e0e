using System;
using TriLibCore;
using UnityEngine;

public class testtrilib : MonoBehaviour 
{

    private void OnGUI()
    {
   
        if (GUILayout.Button("Load Model from URL"))
        {

            // Creates an AssetLoaderOptions instance with default parameters.
            var assetLoaderOptions = AssetLoader.CreateDefaultLoaderOptions(false);

            AssetDownloader.LoadModelFromUri(AssetDownloader.CreateWebRequest("http://127.0.0.1:8000/media/user_35/image_10426_1.obj", AssetDownloader.HttpRequestMethod.Get, null, 2000),/* Web Request */
                OnLoad, /* Invoked when the model (not the materials) has been loaded. */
                OnMaterialsLoad, /* Invoked when the model materials has been loaded. */
                OnProgress, /* Invoked when the loading progress changes. */
                OnError, /* Invoked when an error occurs. */
                null, /* Wrapper GameObject for the loaded model. Used to apply any additional transformations and adjustments. */
                assetLoaderOptions, /* Options that configure the loader behavior. */
                null, /* Some contextualized parameter. This can be used to pass any object you want and will be propagated through all the ContextualizedAssetLoaderMonoBehaviour events for this load session. */
                "obj" /* Extension of the model file. */
            );
        }

    }

    // Invoked when the loading progress changes.
    private void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
    {
    }

    // Invoked when an error  occurs.
    private void OnError(IContextualizedError contextualizedError)
    {
    }

    // Invoked when the model (not the materials) has been loaded.
    private void OnLoad(AssetLoaderContext assetLoaderContext)
    {
        var model_root = assetLoaderContext.RootGameObject;
        model_root.name = assetLoaderContext.Filename.Split('/')[assetLoaderContext.Filename.Split('/').Length - 1];
        model_root.SetActive(false);
    }

    // Invoked when the model materials has been loaded.
    private void OnMaterialsLoad(AssetLoaderContext assetLoaderContext)
    {
        assetLoaderContext.RootGameObject.SetActive(true);
    }



}
