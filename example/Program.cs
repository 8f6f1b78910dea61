// The start: plays the host's part for the game's scripts on the engine stand-in, as Unity
// would: builds a small shop screen, activates it as a scene load does, runs frames, delivers
// touches, and lets the screen's handlers call the three SDKs through their plugin stand-ins.
using System;
using System.Collections.Generic;
using AtlasNS;
using NGUIComponents;
using QuaviNex;
using QuaviNex.KeywordFilter;
using UnityEngine;

public class ShopScreen : UIClassBase
{
    public XIListComponent<UIWidget> ProductList = new XIListComponent<UIWidget>();
    public bool Done;
    ProductList products;

    void OnGemsTab(EventInfo e) { Console.WriteLine("OnGemsTab: " + e.Paramater); }

    void OnTicketsTab(EventInfo e) { Console.WriteLine("OnTicketsTab: " + e.Paramater); }

    void OnStart(EventInfo e)
    {
        Console.WriteLine("OnStart: " + string.Join(", ", (string[])e.Paramater));
        Payment.initialize("example-app", "example-secret", new Dictionary<string, string> { { "env", "sandbox" } });
        Console.WriteLine("payment SDK " + Payment.SDKVersion() + ", app " + Payment.getAppId());
        Payment.authorize("player-1", () =>
        {
            Console.WriteLine("authorize: success, authorized = " + Payment.isAuthorized());
            Payment.queryProductList(list =>
            {
                products = list;
                Console.WriteLine("products: " + list.getProductCount());
                ProductList.Init(list.getProductCount(), (i, item) => item.name = "product_" + list.getProduct(i).getProductId());
            }, Failed("queryProductList"));
        }, Failed("authorize"));
    }

    void OnBuy(EventInfo e)
    {
        string id = products.getProduct(int.Parse(((string[])e.Paramater)[0])).getProductId();
        Console.WriteLine("OnBuy: " + id);
        Payment.queryOrder(id, order =>
        {
            Console.WriteLine("order " + order.getPurchaseId() + " for " + order.getProductId());
            Payment.submit(order, () => Console.WriteLine("purchase: paid"), (code, text) =>
            {
                Console.WriteLine("purchase refused: " + code + " " + text);
                CheckText();
            });
        }, Failed("queryOrder"), order => Console.WriteLine("order needs caution: " + order.getPurchaseId()));
    }

    void CheckText()
    {
        Service.InitializeService("example-app", "example-secret", new Dictionary<string, string> { { "env", "sandbox" } });
        Service.Authorize("player-1", () => Service.UpdateKeywordList(() =>
        {
            string text = "this is a scam";
            Service.Filter(text, result =>
            {
                Console.WriteLine("filter \"" + text + "\": " + result);
                SendAtlas();
            });
        }, Failed("UpdateKeywordList")), Failed("Authorize"));
    }

    void SendAtlas()
    {
        Atlas.initialize("example-app", "example-secret");
        Atlas.setBaseUrl("http://localhost/atlas");
        Atlas.sendInitialInfo(() =>
        {
            Console.WriteLine("atlas sendInitialInfo: success, store " + Atlas.getDeviceInfo().getStore());
            Done = true;
        }, (code, text) => { Console.WriteLine("atlas failed: " + code + " " + text); Done = true; });
    }

    Action<int, string> Failed(string call)
    {
        return (code, text) => { Console.WriteLine(call + " failed: " + code + " " + text); Done = true; };
    }
}

public static class Example
{
    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static XIUIToggle Toggle(string name, string eventName, bool on, GameObject group, UIClassBase screen)
    {
        GameObject go = Child(name, group);
        var toggle = go.AddComponent<XIUIToggle>();
        toggle.EventTarget = screen;
        toggle.EventName = eventName;
        toggle.StartValue = on;
        toggle.ToggleOnWidget = Child("On", go).AddComponent<UIWidget>();
        toggle.ToggleOffWidget = Child("Off", go).AddComponent<UIWidget>();
        return toggle;
    }

    public static int Main()
    {
        EngineHost.Reset();

        // The screen is built inactive and wired, then activated as a scene load would.
        var root = new GameObject("ShopScreen");
        root.SetActive(false);
        var screen = root.AddComponent<ShopScreen>();
        var start = Child("StartButton", root).AddComponent<XIUIButtonEventString>();
        start.EventName = "OnStart";
        start.Paramater = new[] { "shop", "from-title" };
        GameObject tabs = Child("Tabs", root);
        tabs.AddComponent<XIUIToggleGroup>();
        Toggle("GemsTab", "OnGemsTab", true, tabs, screen);
        XIUIToggle ticketsTab = Toggle("TicketsTab", "OnTicketsTab", false, tabs, screen);

        GameObject scroll = Child("ProductScroll", root);
        screen.ProductList.Scroll = scroll.AddComponent<UIScrollView>();
        screen.ProductList.Container = Child("Container", scroll).AddComponent<UIWidget>();
        GameObject item = EngineHost.NewPrefab("ProductItem");
        screen.ProductList.ItemPrefab = item.AddComponent<UIWidget>();
        item.AddComponent<XIUIButtonEventString>().EventName = "OnBuy";
        screen.ProductList.EventReceiver = screen;

        root.SetActive(true);
        EngineHost.Frame();

        // Touches, as NGUI's UICamera sends them.
        ticketsTab.gameObject.SendMessage("OnClick");
        start.gameObject.SendMessage("OnClick");
        for (int i = 0; i < 30 && screen.ProductList.listItemCount == 0; ++i) EngineHost.Frame();
        XIUIButtonEventString firstItem = screen.ProductList.Container.GetComponentsInChildren<XIUIButtonEventString>()[0];
        Console.WriteLine("clicking " + firstItem.name);
        firstItem.gameObject.SendMessage("OnClick");
        for (int i = 0; i < 60 && !screen.Done; ++i) EngineHost.Frame();
        return screen.Done ? 0 : 1;
    }
}
