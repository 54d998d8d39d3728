/*
 * Implements IMessagesManager with a ShowMessage that discards every message.
 */
using SELRABEX.Common.DataStructures;
using Core;
using System;

namespace TA.Script
{
    public class MockMessagesManager : IMessagesManager
    {
        public void ShowMessage(DateTime currentTime, string text, bool popup, ClientMessageFlags type)
        {
        }
    }
}
