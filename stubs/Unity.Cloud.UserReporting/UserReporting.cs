// Stand-in for Unity's user reporting SDK: a report with its screenshots and attached files, and
// the SDK's UserReportingScript, which creates a report and submits it as JSON to the user
// reporting service through the UnityWebRequest stand-in (so it goes to this machine).
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using Unity.Cloud.UserReporting;
using UnityEngine;
using UnityEngine.Networking;

namespace Unity.Cloud.UserReporting
{
    public class UserReport
    {
        public List<UserReportAttachment> Attachments { get; } = new List<UserReportAttachment>();

        public List<UserReportScreenshot> Screenshots { get; } = new List<UserReportScreenshot>();
    }

    public class UserReportAttachment
    {
        public UserReportAttachment(string name, string fileName, string contentType, byte[] data)
        {
            Name = name;
            FileName = fileName;
            ContentType = contentType;
            DataBase64 = Convert.ToBase64String(data);
        }

        public string Name { get; }

        public string FileName { get; }

        public string ContentType { get; }

        public string DataBase64 { get; }
    }

    /// <summary>A screenshot of the frame it was taken on; nothing is drawn, so it holds no pixels.</summary>
    public class UserReportScreenshot
    {
        public UserReportScreenshot(int frameNumber)
        {
            FrameNumber = frameNumber;
        }

        public int FrameNumber { get; }
    }
}

public class UserReportingScript : MonoBehaviour
{
    private const string ENDPOINT = "https://userreporting.cloud.unity3d.com/api/userreporting/ingest";

    private readonly List<UserReportScreenshot> screenshots = new List<UserReportScreenshot>();
    private bool isSubmitting;

    /// <summary>Why the last submission failed, shown until ClearError.</summary>
    private string error;

    public UserReport CurrentUserReport { get; private set; }

    /// <summary>The screenshot goes into the next report created.</summary>
    public void TakeWorldScreenshot()
    {
        screenshots.Add(new UserReportScreenshot(Time.frameCount));
    }

    public void CreateUserReport()
    {
        CurrentUserReport = new UserReport();
        CurrentUserReport.Screenshots.AddRange(screenshots);
        screenshots.Clear();
    }

    /// <summary>Sends the current report; a report already on its way, or none, sends nothing.</summary>
    public void SubmitUserReport()
    {
        if (isSubmitting || CurrentUserReport == null)
        {
            return;
        }
        isSubmitting = true;
        var request = new UnityWebRequest(ENDPOINT, "POST")
        {
            uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(CurrentUserReport))),
            downloadHandler = new DownloadHandlerBuffer()
        };
        request.SetRequestHeader("Content-Type", "application/json");
        request.SendWebRequest().completed += operation =>
        {
            isSubmitting = false;
            if (request.error != null)
            {
                error = request.error;
                Debug.LogError("User report not sent: " + error);
                return;
            }
            Debug.Log("User report sent");
            CurrentUserReport = null;
        };
    }

    public void ClearError()
    {
        error = null;
    }
}
