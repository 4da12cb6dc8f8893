/*
 * The offline games in progress, one UIP_GameSlot per save slot. Each slot is a pair of files that
 * TwilightStruggle.OnSaveData writes (ScreenTransitions.s_shortFilename / s_fullFilename): the
 * short record (a BinaryFormatter ShortSaveStruct) and the engine's full state. Pressing a slot
 * resumes its game; its delete button removes both files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using RentaBex.CrossPromo.Plugin.Manager;

public class UIC_OfflineGameList : MonoBehaviour
{
	public const int k_maxSaveSlots = 10;

	public GameObject m_gameSlotPrefab;
	public Transform m_contentContainer;	// Scroll view content container
	public ScrollRect m_scrollRect;
	public GameObject m_noGamesMessage;

	private List<UIP_GameSlot> m_gameSlots = new List<UIP_GameSlot>();

	// First save slot with no game in it; -1 when all are used
	public static int GetEmptySlot()
	{
		for (int slot = 0; slot < k_maxSaveSlots; ++slot)
		{
			if (!File.Exists(GetShortFileName(slot)) && !File.Exists(GetFullFileName(slot)))
			{
				return slot;
			}
		}
		return -1;
	}

	public static string GetShortFileName(int slot)
	{
		return Path.Combine(Application.persistentDataPath, "OfflineGame" + slot + ".short");
	}

	public static string GetFullFileName(int slot)
	{
		return Path.Combine(Application.persistentDataPath, "OfflineGame" + slot + ".full");
	}

	public void OnEnterMenu()
	{
		BuildGameList();
		if (m_scrollRect != null)
		{
			m_scrollRect.verticalNormalizedPosition = 1.0f;
		}
	}

	public void OnExitMenu(bool bUnderPopup)
	{
		ClearGameList();
	}

	private void BuildGameList()
	{
		ClearGameList();

		for (int slot = 0; slot < k_maxSaveSlots; ++slot)
		{
			string shortFileName = GetShortFileName(slot);
			if (!File.Exists(shortFileName) || !File.Exists(GetFullFileName(slot)))
			{
				continue;
			}

			ShortSaveStruct saveStruct;
			try
			{
				using (FileStream fileStream = File.OpenRead(shortFileName))
				{
					BinaryFormatter bf = new BinaryFormatter();
					saveStruct = (ShortSaveStruct)bf.Deserialize(fileStream);
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("UIC_OfflineGameList: cannot read " + shortFileName + ": " + e.Message);
				continue;
			}

			GameObject gameSlotObject = Instantiate(m_gameSlotPrefab);

			UIP_GameSlot gameSlot = gameSlotObject.GetComponent<UIP_GameSlot>();
			gameSlot.SetSlotIndex(slot);
			gameSlot.SetShortSavePath(shortFileName);
			gameSlot.SetFullSavePath(GetFullFileName(slot));
			gameSlot.SetData(saveStruct, UIP_GameSlot.ESlotType.Active_Offline);
			gameSlot.SetClickListener(HandleClickOnSlot);

			gameSlotObject.transform.SetParent(m_contentContainer);
			gameSlotObject.transform.localScale = Vector3.one;
			gameSlotObject.transform.localPosition = new Vector3(gameSlotObject.transform.localPosition.x, gameSlotObject.transform.localPosition.y, 0);
			m_gameSlots.Add(gameSlot);
		}

		if (m_noGamesMessage != null)
		{
			m_noGamesMessage.SetActive(m_gameSlots.Count == 0);
		}
	}

	private void ClearGameList()
	{
		for (int i = 0; i < m_gameSlots.Count; ++i)
		{
			Destroy(m_gameSlots[i].gameObject);
		}
		m_gameSlots.Clear();
	}

	private void HandleClickOnSlot(UIP_GameSlot slot, UIP_GameSlot.ClickEventType evt)
	{
		switch (evt)
		{
		case UIP_GameSlot.ClickEventType.Evt_Click_LoadOfflineGame:
			LoadGame(slot);
			break;

		case UIP_GameSlot.ClickEventType.Evt_Click_DeleteOfflineGame:
			File.Delete(slot.GetShortSavePath());
			File.Delete(slot.GetFullSavePath());
			PlayerPrefs.DeleteKey("OfflineMatchID_" + slot.GetSlotIndex().ToString());
			m_gameSlots.Remove(slot);
			Destroy(slot.gameObject);
			if (m_noGamesMessage != null)
			{
				m_noGamesMessage.SetActive(m_gameSlots.Count == 0);
			}
			break;
		}
	}

	private void LoadGame(UIP_GameSlot slot)
	{
		// Same purchase gate as creating the game
		GameObject inappManager = GameObject.Find("/InAppPurchase Manager");
		if (inappManager != null)
		{
			InAppPurchaseWrapper inAppPurchaseWrapper = inappManager.GetComponent<InAppPurchaseWrapper>();
			if (inAppPurchaseWrapper != null)
			{
				ShortSaveStruct gameData = slot.GetGameSlotData();
				uint gameScenarioFlags = (uint)1 << (int)gameData.scenario;
				if ((gameScenarioFlags & inAppPurchaseWrapper.GetAvailableScenarioFlags()) != gameScenarioFlags)
					return;
				if ((gameData.useOptionalCards & inAppPurchaseWrapper.GetAvailableAdditionalCardFlags()) != gameData.useOptionalCards)
					return;
			}
		}

		byte[] worldData = File.ReadAllBytes(slot.GetFullSavePath());

		// Later saves of this game go back into its slot
		ScreenTransitions.s_shortFilename = slot.GetShortSavePath();
		ScreenTransitions.s_fullFilename = slot.GetFullSavePath();

		GCHandle hWorldData = GCHandle.Alloc(worldData, GCHandleType.Pinned);
		TwilightLib.ResumeGame(hWorldData.AddrOfPinnedObject(), worldData.Length, slot.GetDataVersion());
		hWorldData.Free();

		PlayerPrefs.SetString("ActiveOfflineMatchID", PlayerPrefs.GetString("OfflineMatchID_" + slot.GetSlotIndex().ToString(), string.Empty));
		AnalyticsManager.instance.SetCurrentScreen("InGame", "OfflineResume_InGame", null);
		ScreenManager.instance.LoadIntoGameScreen();
	}
}
