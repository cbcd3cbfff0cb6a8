// Stand-in for the maker's TS.MvvmLight.ServiceLocation.ServiceLocator (not published): takes the
// container that resolves services (MVVM Light's SimpleIoc, MvvmLightLibsStd10). Nothing here resolves
// through the locator (callers ask SimpleIoc.Default), so the provider is not kept.
using System;
using GalaSoft.MvvmLight.Ioc;

namespace TS.MvvmLight.ServiceLocation
{
    public static class ServiceLocator
    {
        public static void SetLocatorProvider(Func<ISimpleIoc> provider)
        {
        }
    }
}
