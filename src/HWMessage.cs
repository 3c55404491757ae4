/*
 * Plain data holder for HW sign-in, user and request fields.
 */
using UnityEngine;


public class HWMessage
{
   public string SignIn=string.Empty;
   public string UserName=string.Empty;
   public string RequestId=string.Empty;
   public readonly string ProductName="恐龙公园4完整版";
}
