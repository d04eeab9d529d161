using System.IO;
using UnityEngine;

public class Photograph : MonoBehaviour
{
   
    public int imageWidth = 640;  // Width of the captured image
    public int imageHeight = 480; // Height of the captured image
    private string savePath; // Path to save the image, set under Application.persistentDataPath
    public SphereCreator sphereCreator;

    public Camera targetCamera; // The camera used for capturing the image
    int counter = 0;


    /// <summary>
    /// Takes one capture with a sphere in place, then removes the sphere.
    /// </summary>
    void Start()
    {
        savePath = Path.Combine(Application.persistentDataPath, "Images", "CapturedImage.png");

        // Create a sphere using SphereCreator
        GameObject sphere = sphereCreator.CreateSphere();
        Debug.Log($"Sphere created at position: {sphere.transform.position}");

        // Capture the image
        CaptureAndSaveImage();

        // Destroy the sphere after capturing the image
        Destroy(sphere);
    }

    /// <summary>
    /// Spawns a sphere and writes a numbered PNG every frame, so the number of files grows with the
    /// frame rate.
    /// </summary>
    void Update()
    {
        counter++;
        // Create a sphere using SphereCreator
        GameObject sphere = sphereCreator.CreateSphere();
        // Capture the image
        
        savePath = Path.Combine(Application.persistentDataPath, "Images", $"CapturedImage_{counter}.png"); // Path to save the image
        CaptureAndSaveImage();

        // Destroy the sphere after capturing the image
        Destroy(sphere);
    }

    public void CaptureAndSaveImage()
    {
        // Ensure the directory exists
        string directoryPath = Path.GetDirectoryName(savePath);
        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
            Debug.Log("Directory created at: " + directoryPath);
        }

        // Create a RenderTexture with the specified resolution
        RenderTexture renderTexture = new RenderTexture(imageWidth, imageHeight, 24);
        // The camera renders into the texture only while targetTexture is set; it is cleared
        // further down to give the camera back its normal output.
        targetCamera.targetTexture = renderTexture;

        // Render the camera into the RenderTexture
        RenderTexture.active = renderTexture;
        targetCamera.Render();

        // Create a new Texture2D and copy the pixels from the RenderTexture
        Texture2D image = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
        image.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        image.Apply();

        // Encode the image to PNG format
        byte[] bytes = image.EncodeToPNG();

        // Save the PNG file to the specified path
        File.WriteAllBytes(savePath, bytes);
        Debug.Log("Image saved to: " + savePath);

        // Clean up
        targetCamera.targetTexture = null;
        RenderTexture.active = null;
        // The render texture and image are destroyed on every call so that captures made each
        // frame do not pile up in memory.
        Destroy(renderTexture);
        Destroy(image);
    }
}
