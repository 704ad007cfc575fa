/*
 * Storage the core needs for call history items and saved login records, each single record looked
 * up or deleted by an integer id.
 */
using System.Collections.Generic;

namespace Pay4MePCL
{
    public interface IHistoryDatabase
    {
        IEnumerable<CallItem> GetItems();
        int SaveItem(CallItem item);
        int DeleteItem(int id);
        LoginItemDB GetLoginItem(int id);
        int SaveLoginItem(LoginItemDB item);
        int DeleteLoginItem(int id);
    }
}
