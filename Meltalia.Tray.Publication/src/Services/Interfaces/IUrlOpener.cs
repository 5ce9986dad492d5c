/*
 * Internal contract that takes a Uri to open and returns nothing.
 */
using System;

namespace Meltalia.Tray.Publication.Services.Interfaces
{
    interface IUrlOpener
    {
        void OpenUrl(Uri url);
    }
}
