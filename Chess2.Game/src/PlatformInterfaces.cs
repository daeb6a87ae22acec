/*
 * Contracts for platform-specific behaviour: setup and loading, input mappings, named string
 * settings, feature flags such as couch mode and crowns, and an overscan margin.
 */
using System;
using UnityEngine;
using WeltaVan;

public enum Corner
{
    TopLeft, TopRight,
    BottomLeft, BottomRight,
}

public interface IPlatformSettings
{
    void Set(string name, string value);
    string Get(string name);
}

public interface InputMappings
{
    Vector2 Camera();
    bool Pause();
    bool Pointy();
    Vector2? CursorPosition();
}

public interface Platform
{
    void DontSetup();
    void Setup();
    Pairs<System.Type, string> Load();
    string ServerPlatform { get; }
    InputMappings Input();
    bool HasCouchMode();
    bool UsesCrowns();
    IPlatformSettings Settings { get; }
    Vector2 Overscan();
}
