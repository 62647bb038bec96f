/*
 * Names two tunnel kinds, Loop and PowerCurve, with Loop as the zero default.
 */
using System;

[Serializable]
public enum TunnelType
{
    Loop,
    PowerCurve,
}
