/*
 * Uploads a Steam Workshop item when the UPLOAD_WORKSHOP_ITEM signal arrives and reports the
 * outcome in popups. Upload stores the item taken from the signal, sets the uploading flag, starts
 * a coroutine that polls upload progress, and then hands the item to SteamWorkshopMain. The
 * uploaded and error callbacks subscribed in Start both clear that flag, and clearing it is what
 * ends the polling coroutine. A finished upload raises OnFinishedUpload, which in turn dispatches
 * WORKSHOP_ITEM_UPLOADED.
 */
using System;
using System.Collections;
using Common;
using Common.Signal;
using LapinerTools.Steam;
using LapinerTools.Steam.Data;
using LapinerTools.uMyGUI;
using UnityEngine;

namespace Game
{
	public class ModUploadHandler : SignalHandlerAcademiaComponent
	{
		#region Private members
		protected WorkshopItemUpdate m_itemData = new WorkshopItemUpdate();
		/// <summary>
		/// Shared with ShowUploadProgress: the coroutine keeps polling only while this is true, and
		/// both result callbacks reset it.
		/// </summary>
		protected bool m_isUploading = false;
		protected WWW m_pendingImageDownload = null;
		#endregion

		public event Action<string> OnNameSet;
		public event Action<string> OnDescriptionSet;
		public event Action<string> OnIconFilePathSet;
		public event Action<Texture2D> OnIconTextureSet;
		public event Action<WorkshopItemUpdateEventArgs> OnStartedUpload;
		public event Action<WorkshopItemUpdateEventArgs> OnFinishedUpload;

		protected override void Awake()
		{
			base.Awake();

			// WORKSHOP_ITEM_UPLOADED goes out on every OnFinishedUpload, including results that
			// carry IsError; the OnError path does not raise OnFinishedUpload.
			OnFinishedUpload += (args) => { GameSignals.WORKSHOP_ITEM_UPLOADED.Dispatch(); };
			AddSignalListener(GameSignals.UPLOAD_WORKSHOP_ITEM, Upload);
		}

		#region Initialization
		protected virtual void Start()
		{
			SteamWorkshopMain.Instance.OnUploaded += ShowSuccessMessage;
			SteamWorkshopMain.Instance.OnError += ShowErrorMessage;
		}

		protected override void OnDestroy()
		{
			// The Steam singleton may already be gone during teardown, so handlers are removed
			// only while an instance is set.
			if (SteamWorkshopMain.IsInstanceSet)
			{
				SteamWorkshopMain.Instance.OnUploaded -= ShowSuccessMessage;
				SteamWorkshopMain.Instance.OnError -= ShowErrorMessage;
			}
			base.OnDestroy();
		}
		#endregion

		#region Steamworks

		private void Upload(ISignalParameters parameters)
		{
			// The cast yields null when the parameter is missing or of another type, and the
			// progress loop then ends at once.
			m_itemData = parameters.GetParameter("WorkshopItemUpdate") as WorkshopItemUpdate;
			m_isUploading = true;
			StartCoroutine(ShowUploadProgress());
			SteamWorkshopMain.Instance.Upload(m_itemData, null);
			OnStartedUpload?.Invoke(new WorkshopItemUpdateEventArgs { Item = m_itemData });
		}
		#endregion

		#region Events

		protected virtual void ShowSuccessMessage(WorkshopItemUpdateEventArgs p_successArgs)
		{
			m_isUploading = false;

			// A success popup appears only for a non-error result that has an item, while
			// OnFinishedUpload is raised in every case.
			if (!p_successArgs.IsError)
			{
				if (p_successArgs.Item != null)
				{
					(uMyGUI_PopupManager.Instance.ShowPopup("text") as uMyGUI_PopupText).SetText("Item Uploaded", "Item '" + p_successArgs.Item.Name + "' was successfully uploaded!").ShowButton("ok");
				}
			}

			OnFinishedUpload?.Invoke(p_successArgs);
		}

		protected virtual void ShowErrorMessage(ErrorEventArgs p_errorArgs)
		{
			m_isUploading = false;
			(uMyGUI_PopupManager.Instance.ShowPopup("text") as uMyGUI_PopupText).SetText("Steam Error", p_errorArgs.ErrorMessage).ShowButton("ok");
		}

		/// <summary>
		/// Calls the handler when it is not null and logs, rather than rethrowing, any exception it
		/// throws, naming the handler's target and type argument.
		/// </summary>
		protected virtual void InvokeEventHandlerSafely<T>(Action<T> p_handler, T p_data)
		{
			try
			{
				if (p_handler != null)
				{
					p_handler(p_data);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("SteamWorkshopUIUpload: your event handler (" + p_handler.Target + " - System.Action<" + typeof(T) + ">) has thrown an exception!\n" + e);
			}
		}

		protected virtual IEnumerator ShowUploadProgress()
		{
			// Polls every 0.4 seconds and requests the text popup again on each pass to show the
			// latest progress value; the loop stops once an upload result or error clears
			// m_isUploading.
			while (m_itemData != null && m_isUploading)
			{
				float progress = SteamWorkshopMain.Instance.GetUploadProgress(m_itemData);
				(uMyGUI_PopupManager.Instance.ShowPopup("text") as uMyGUI_PopupText).SetProgress(progress);
				yield return new WaitForSeconds(.4f);
			}
		}
		#endregion
	}
}
