/*
 * Writes trace messages about cache hits, misses and added classes, prunes tree node lists in
 * place, and prepares a text database command with two integer parameters. Each logging method
 * checks its own flag in config.LogPKCacheUsage. The message text is built the same way each time:
 * the file name of the cached object's assembly, or "Brand" plus brandID when the object is null,
 * then the ID and an optional MRU number. The methods share no state.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// This internal class contains helper (private to the library) static methods that can be used
    /// by many other classes
    /// </summary>
    internal partial class DataAccessStatic
    {
        /// <summary>
        /// Nothing is logged while creatingPKCache is true. Hits go to the Debug channel and misses
        /// to the Warning channel. pkCacheExclusions is read only for misses, so hits on excluded
        /// types are still logged.
        /// </summary>
        internal static void LogPKCacheHitOrMiss(
            PKDLLTypes dllType,
            string dllID,
            bool cacheHit,
            object cachedObj,
            ParadigmPlusAppConfig config,
            bool creatingPKCache,
            int brandID,
            List<PKDLLTypes> pkCacheExclusions,
						int mruNumber)
        {
            if (!creatingPKCache)
            {
                // The bitwise test requires the CacheHits flag to be set, whatever other flags are
                // also set.
                if (cacheHit && ((config.LogPKCacheUsage & PKCacheUsageOptions.CacheHits) == PKCacheUsageOptions.CacheHits ))
                {
									string cachedValue;
									if(cachedObj != null)
									{
										cachedValue = Path.GetFileName(cachedObj.GetType().Assembly.Location);
									}
									else
									{
										cachedValue = "Brand" + brandID;
									}
									cachedValue += "; ID/Class=" + dllID;
									// A value of -1 means there is no MRU number; for example, 5
									// appends "; New MRUNumber=5".
									if (mruNumber != -1)
									{
										cachedValue += "; New MRUNumber=" + mruNumber;
									}
									TraceTool.TTrace.Debug.Send("PKCacheHit: " + dllType, cachedValue);
                }
                else if(!cacheHit && ((config.LogPKCacheUsage & PKCacheUsageOptions.CacheMisses) == PKCacheUsageOptions.CacheMisses ))
                {
                    if (!pkCacheExclusions.Contains(dllType))
                    {
											string cachedValue;
											if (cachedObj != null)
											{
												cachedValue = Path.GetFileName(cachedObj.GetType().Assembly.Location);
											}
											else
											{
												cachedValue = "Brand" + brandID;
											}
											cachedValue += "; ID/Class=" + dllID;
											TraceTool.TTrace.Warning.Send("PKCacheMiss: " + dllType, cachedValue);
                    }
                }
            }            
        }

				/// <summary>
				/// Logs to Debug only when the ClassesAdded flag is set. The default mruNumber of
				/// -1 leaves out the MRU suffix.
				/// </summary>
				internal static void LogPKCacheClassAdd(PKDLLTypes dllType, string dllID, object cachedObj, ParadigmPlusAppConfig config, int brandID, int mruNumber = -1)
				{
					if((config.LogPKCacheUsage & PKCacheUsageOptions.ClassesAdded) == PKCacheUsageOptions.ClassesAdded)
					{
						string cachedValue;
						if (cachedObj != null)
						{
							cachedValue = Path.GetFileName(cachedObj.GetType().Assembly.Location);
						}
						else
						{
							cachedValue = "Brand" + brandID;
						}
						cachedValue += "; ID/Class=" + dllID;
						if(mruNumber != -1)
						{
							cachedValue += "; MRUNumber=" + mruNumber;
						}
						TraceTool.TTrace.Debug.Send("ClassAddedToCache: " + dllType, cachedValue);
					}
				}

        /// <summary>
        /// This overload passes no skip list, so every node is examined.
        /// </summary>
        internal static void TrimTree(System.Collections.IList tree, List<int> includedTreeIDs)
        {
          TrimTree(tree, includedTreeIDs, null);
        }

        /// <summary>
        /// Removes each node whose ID is not in includedTreeIDs, but only once it has no children
        /// left, so an excluded parent survives if any descendant is kept. A node in skipTreeIDs is
        /// left untouched together with its whole subtree. Example: excluded node 1 with included
        /// child 2 stays; if 2 were also excluded, 2 is removed first and then 1.
        /// </summary>
        internal static void TrimTree(System.Collections.IList tree, IEnumerable<int> includedTreeIDs, IEnumerable<int> skipTreeIDs)
        {
            // Walking backwards keeps the remaining indices valid after RemoveAt.
            for (int i = tree.Count - 1; i >= 0; i--)
            {
                // Every element must be a NormalTreeNode, or the cast throws InvalidCastException.
                NormalTreeNode treeNode = (NormalTreeNode)tree[i];
                
                if (skipTreeIDs == null || !skipTreeIDs.Contains(treeNode.ID))
                {
                    if (treeNode.Children != null)
                    {
                        // Children are trimmed first so that the emptiness check below sees the
                        // pruned list.
                        TrimTree(treeNode.Children, includedTreeIDs, skipTreeIDs);
                    }

                    if (!includedTreeIDs.Contains(treeNode.ID))
                    {
                        if (treeNode.Children == null || treeNode.Children.Count == 0)
                        {
                            tree.RemoveAt(i);
                        }
                    }
                }
            }
        }

        internal static void SetupCommandForExtensibleMullOptions(
                                                          IDbCommand mySqlCommand,
                                                          IDbConnection PPlusConnection,
                                                          int WSID,
                                                          MullOrientations type)
        {
            mySqlCommand.Connection = PPlusConnection;
            mySqlCommand.CommandType = CommandType.Text;
            mySqlCommand.CommandTimeout = 900;

            IDbDataParameter nodeIDParam = mySqlCommand.CreateParameter();
            nodeIDParam.ParameterName = "@WSID";
            nodeIDParam.DbType = DbType.Int32;
            nodeIDParam.Value = WSID;
            mySqlCommand.Parameters.Add(nodeIDParam);

            nodeIDParam = mySqlCommand.CreateParameter();
            nodeIDParam.ParameterName = "@Orientation";
            nodeIDParam.DbType = DbType.Int32;
            // The enum value is converted to its integer value.
            nodeIDParam.Value = Convert.ToInt32(type);
            mySqlCommand.Parameters.Add(nodeIDParam);
        }
    }
}
