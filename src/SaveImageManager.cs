/*
 * Saves the texture named after the sprite's current definition, loaded from Resources under
 * RecipesInfo/imagens, as a PNG file. SaveImage starts SaveTextureToFile. On Android that
 * coroutine writes into a DCIM album folder and then polls a Java scanMedia call every half second
 * until it returns true; on other platforms it writes into persistentDataPath. OnGUI draws a fixed
 * SaveImage button that runs the same steps.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SaveImageManager : MonoBehaviour {
    public tk2dSprite sprite;

    [DllImport("__Internal", EntryPoint = "saveToGallery")]
    private static extern bool saveToGallery(string path);

    public static string albumName = "MegaChef";


    public void SaveImage()
    {
        Debug.Log("RecipesInfo/imagens/" + sprite.GetCurrentSpriteDef().name + ".png");
        // EncodeToPNG needs the texture to be imported as readable.
        Texture2D texture = (Texture2D)Resources.Load("RecipesInfo/imagens/" + sprite.GetCurrentSpriteDef().name);
        StartCoroutine(SaveTextureToFile(texture));
        texture = null;
        Resources.UnloadUnusedAssets();
    }

    public static IEnumerator SaveTextureToFile(Texture2D texture)
    {
        bool photoSaved = false;
        string filename = texture.name + ".png";
        // The path climbs four directories above persistentDataPath and then goes into DCIM and
        // the albumName folder. GetDirectoryName gives that album folder for CreateDirectory.
        string androidPath = "/../../../../DCIM/" + albumName + "/" + filename;
        string path = Application.persistentDataPath + androidPath;
        string pathonly = Path.GetDirectoryName(path);
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("Android platform detected");
                // CreateDirectory does nothing if the folder already exists.
                Directory.CreateDirectory(pathonly);


                byte[] bytes = texture.EncodeToPNG();


                FileStream file = File.Open(path, FileMode.Create);


                BinaryWriter binary = new BinaryWriter(file);
                binary.Write(bytes);


                file.Close();
                DebugConsole.Append("Saved At: " + path);
                Debug.Log("Saved at: " + path);
            }
            else
            {
                byte[] bytes = texture.EncodeToPNG();
                FileStream file = File.Open(Application.persistentDataPath + "/" + filename, FileMode.Create);
                Debug.Log("Saved At: " + Application.persistentDataPath + "/" + filename);
                BinaryWriter binary = new BinaryWriter(file);
                binary.Write(bytes);
                file.Close();
            }
        }
        catch (Exception e)
        {
            // Any file error is only written to DebugConsole.
            DebugConsole.Append(e.Message);
            // Nothing was written, so there is no file for the media scan to find.
            yield break;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass classInstance = new AndroidJavaClass("com.ryanwebb.androidscreenshot.MainActivity");// access the MainActivity class

            // Polling has no upper limit; it repeats every half second until scanMedia returns
            // true.
            while (!photoSaved)
            {
                DebugConsole.Append("Waiting... ");
                photoSaved = classInstance.CallStatic<bool>("scanMedia", path);
                yield return new WaitForSeconds(0.5f);


            }
            DebugConsole.Append("Done");
        }
    }

    void OnGUI()
    {

        if (GUI.Button(new Rect(100, 200, 200, 50), "SaveImage"))
        {
            SaveImage();
        }
    }
}
