/*
 * Connects a channel to a pSpace server, reads snapshot values of its tags, and disconnects it,
 * keeping the channel's cached copy in BaseDataLib.ListPlc in step. ConnectChannel reads the
 * login, password and server from the JSON in PlcInfo, stores the DbConnector in PlcClient and
 * fills the static tag vector. ReadData must come after ConnectChannel, because it snapshots that
 * vector through that connector and copies each value to the matching point in
 * BaseDataLib.ListPoint. CloseChannel disconnects, stops the API and clears the client. Exceptions
 * inside each method are caught and reported through Result.Success and msg.
 */
using HslCommunication;
using HslCommunication.Core;
using QuaroZo;
using Newtonsoft.Json.Linq;
using pSpaceCTLNET;
using System;
using System.Threading.Tasks;

namespace QuaviRix
{
    public class PspaceNetDataLib
    {
        public PspaceNetDataLib()
        {

        }
        /// <summary>
        /// Shared by every channel: each successful ConnectChannel replaces it. ReadData snapshots
        /// whichever set was selected last, whatever channel it is reading.
        /// </summary>
        static TagVector vector;
        #region 连接pSpace服务器 
        /// <summary>
        ///参数：thisPlc PLC对象
        /// </summary>
        /// <param name="thisPlc"></param>
        /// <returns></returns>
        public static Result ConnectChannel(PlcList thisPlc)
        {
            Result res = new Result();
            try
            {
                pSpaceCTLNET.Common.StartAPI();
                DbConnector connector = new DbConnector();
                //连接池连接信息解析
                JObject jo = JObject.Parse(thisPlc.PlcInfo);
                //账户名
                connector.UserName = Convert.ToString(jo["LoginName"]);
                //连接密匙
                connector.Password = Convert.ToString(jo["PassWord"]);
                //远程连接IP          
                connector.ServerName = Convert.ToString(jo["IP"]);
                //超时时间    
                connector.TimeOut = 10;
                //连接
                DbError connectError = connector.Connect();
                // On a connection error nothing is stored: PlcClient, States and the cached entry
                // keep their old values.
                if (connectError.HasErrors)
                {
                    res.Success = false;
                    res.msg = "pSpace[" + thisPlc.PlcName + "]打开失败:" + connectError.ErrorMessage;
                    return res;
                }
                else
                {
                    //参数定义点获取
                    TagTree tagtree = TagTree.CreateInstance(connector);
                    TagNode tagnode = tagtree.GetTreeRoot();
                    // The tags selected here are the ones every later ReadData call snapshots.
                    vector = tagnode.SelectNodes("/[*]@*");
                    thisPlc.PlcClient = connector;
                    thisPlc.States = 1;
                    // The cached entry is matched by Id and may be a different object from
                    // thisPlc, so the new state is copied onto it. When no entry has that Id, only
                    // thisPlc changes.
                    PlcList cachedPlc = BaseDataLib.ListPlc.Find(x => x.Id == thisPlc.Id);
                    if (cachedPlc != null)
                    {
                        cachedPlc.States = thisPlc.States;
                        cachedPlc.PlcClient = thisPlc.PlcClient;
                        cachedPlc.readWriteNet = thisPlc.readWriteNet;
                    }
                    res.Success = true;
                    res.data = thisPlc.ToJsonString();
                    res.msg = "pSpace【" + thisPlc.PlcName + "】打开成功:";
                    return res;
                }
            }
            catch (Exception ex)
            {
                res.Success = false;
                res.msg = "pSpace【" + thisPlc.PlcName + "】打开失败:" + ex.Message;
                return res;
            }
        }
        #endregion
        #region pSpace服务端断开连接
        /// <summary>
        /// Pspace中关闭连接句柄
        /// </summary>
        /// <param name="thisPlc">PLC通道</param>
        /// <returns>返回成功或失败的消息</returns>
        public static Result CloseChannel(PlcList thisPlc)
        {
            Result res = new Result();
            try
            {
                // States is set to 0 before Disconnect. If the cast or Disconnect throws (for
                // example because PlcClient is already null), the close is reported as failed, but
                // States stays 0 and the client is kept.
                thisPlc.States = 0;
                ((DbConnector)thisPlc.PlcClient).Disconnect();
                // StopAPI runs on every close, pairing with the StartAPI call made on every
                // connect.
                pSpaceCTLNET.Common.StopAPI();
                thisPlc.PlcClient = null;
                thisPlc.readWriteNet = null;
                PlcList cachedPlc = BaseDataLib.ListPlc.Find(x => x.Id == thisPlc.Id);
                if (cachedPlc != null)
                {
                    cachedPlc.States = thisPlc.States;
                    cachedPlc.PlcClient = thisPlc.PlcClient;
                    cachedPlc.readWriteNet = thisPlc.readWriteNet;
                }
                res.Success = true;
                res.data = thisPlc.ToJsonString();
                res.msg = "通道【" + thisPlc.PlcName + "】已断开！";
                return res;
            }
            catch (Exception ex)
            {
                res.Success = false;
                res.msg = "通道【" + thisPlc.PlcName + "】断开失败:" + ex.Message;
                return res;
            }
        }
        #endregion
        #region pSpace中读取通道点表
        /// <summary>
        /// 通道读取点位
        /// </summary>
        /// <param name="thisPlc">通道参数</param>
        /// <param name="dt">统一的日期参数</param>
        /// <returns>返回值</returns>
        public static async Task<Result> ReadData(PlcList thisPlc, DateTime dt)
        {
            Result result = new Result();
            // The snapshot runs on a thread-pool thread. The lambda fills result, which is
            // returned only after the task completes.
            await Task.Run(() =>
            {
                TagValue currentTag = new TagValue();
                try
                {
                    RealDataSet rds = new RealDataSet();
                    DataIO.Snapshot((DbConnector)thisPlc.PlcClient, vector, rds);
                    foreach (TagValue item in rds)
                    {
                        currentTag = item;
                        // A tag is matched to the first point of this channel whose AddressStart
                        // equals its TagId. Tags with no point are skipped.
                        PlcPoint pp = BaseDataLib.ListPoint.Find(x => x.DevId == thisPlc.Id && x.AddressStart == item.TagId);
                        if (pp != null)
                        {
                            // A null value is stored as an empty string; otherwise the raw and
                            // real values receive the same text.
                            if (item.Value == null)
                            {
                                pp.PtVal = "";
                                pp.PtRealVal = "";
                            }
                            else
                            {
                                pp.PtVal = item.Value.ToString();
                                pp.PtRealVal = item.Value.ToString();
                            }
                            // The fraction keeps hundredths, so 3.456 seconds is written as 03.45.
                            // Every point updated in one call gets the same dt.
                            pp.PtDateTime = dt.ToString("yyyy-MM-dd HH:mm:ss.ff");
                        }
                    }
                    //非掉线重连才执行
                    if (BaseDataLib.ListPlc[thisPlc.IndexID - 1].RetryLink != 1)
                    {
                        BaseDataLib.ListPlc[thisPlc.IndexID - 1].RetryLink = 1;
                    }
                    result.Success = true;
                    result.msg = "通道【" + thisPlc.PlcName + "】读取成功！";

                }
                catch (Exception ex)
                {
                    result.Success = false;
                    // currentTag holds the last tag reached, or an empty TagValue if the failure
                    // came before the first one.
                    result.msg = $"通道【{thisPlc.PlcName}】[点{currentTag.TagId}]读取错误：" + ex.Message;
                }
            });           
            return result;            
        }
        #endregion
    }
}
