/*
 * Pairs a version string with an array of related data strings.
 */
using System;

namespace DataObjects
{
    public struct VersionData
    {
        public readonly string Version;
        public readonly string[] Datos;
    }
}
