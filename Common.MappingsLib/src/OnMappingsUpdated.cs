/*
 * Callback signature for mapping-change notifications, carrying a 64-bit handle value.
 */
using System;

namespace Common.MappingsLib
{
    public delegate void OnMappingsUpdated(Int64 handle);
}
