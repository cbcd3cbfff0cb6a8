/*
 * Names kinds of operation; the only member marks a change to registration info.
 */
using log4net;
using System.Windows;

namespace iCareFone4SocialApp.Manager
{
    public enum OperationType
    {
        RegisterInfoChange
    }
}
