/*
 * Singleton with no members beyond those it inherits.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class InventoryData : Singleton<InventoryData> {




}
