/*
 * Enumerates screen types, with _Uninitialized pinned to zero so that a default value reads as
 * unset and the real entries count up from one.
 */
using UnityEngine;
using System;

[Serializable]
public enum ScreenType {
    _Uninitialized = 0,

    IPhone320x480,
    IPhone640x960,
    IPad768x1024,
    Droid800x480,
    Droid854x480,
    Droid1024x600,
    Droid1280x800,
    Droid960x540
}
