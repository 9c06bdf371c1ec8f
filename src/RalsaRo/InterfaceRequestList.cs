/*
 * Keeps a singly linked queue of InterfaceRequest objects and drives them one at a time through a
 * PelbemexInterface, counting the outcomes in an InterfaceDiagnostics. Process is meant to be
 * called repeatedly and acts only once the interface reports M_MB_IDLE. At that point it either
 * sends the head of the list or, if a result is waiting, records it, runs the head's onfinish
 * callback, reorders the list and sends the new head. After a first failure a copy of the head is
 * retried straight away. Later failures and successful repeating requests move as copies to the
 * tail, and anything else is dropped. The other methods only edit or measure the list.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalsaRo
{
        /// <summary>
        /// Counters that Process updates after each completed transaction. Reset zeroes all nine,
        /// and the only other decrease is BadInARowCount, which a success sets back to 0.
        /// </summary>
        public class InterfaceDiagnostics
        {
                public int GoodCommCount;
                public int BadCommCount;
                /// <summary>
                /// Length of the current run of failures: Process adds 1 for each failed
                /// transaction and sets it to 0 on a success.
                /// </summary>
                public int BadInARowCount;
                /// <summary>
                /// Longest run BadInARowCount has reached since the last Reset. For example, the
                /// results fail, fail, fail, OK, fail leave 3 here and 1 in BadInARowCount.
                /// </summary>
                public int BadInARowMax;
                /// <summary>
                /// Each failure adds 1 to exactly one of TimeoutCount, ReplyMismatchCount,
                /// CRCMismatchCount, ExceptionCount or UnknownErrorCount. So while only Process
                /// changes them, these five add up to BadCommCount after a Reset.
                /// </summary>
                public int TimeoutCount;
                public int ExceptionCount;
                public int CRCMismatchCount;
                public int ReplyMismatchCount;
                public int UnknownErrorCount;

                public InterfaceDiagnostics()
                {
                    this.Reset();
                }

                public void Reset()
                {
                        GoodCommCount = 0;
                        BadCommCount = 0;
                        BadInARowCount = 0;
                        BadInARowMax = 0;
                        TimeoutCount = 0;
                        CRCMismatchCount = 0;
                        ReplyMismatchCount = 0;
                        ExceptionCount = 0;
                        UnknownErrorCount = 0;
                }
        }
        public class InterfaceRequestList
    {
                /// <summary>
                /// Head of the list and the only request Process ever sends; null means the list is
                /// empty. Each node's next points to the following node, and the last node has next
                /// null.
                /// </summary>
                protected InterfaceRequest _FirstRequest;
                /// <summary>
                /// Interface that Process polls with GetMode and GetStatus, and to which it hands
                /// the head with SendRequest.
                /// </summary>
                protected PelbemexInterface _pelbemex_interface;
                public InterfaceDiagnostics Diagnostics;

                public InterfaceRequestList(PelbemexInterface pelbemex_interface)
                {
                        _FirstRequest = null;
                        _pelbemex_interface = pelbemex_interface;
                        Diagnostics = new InterfaceDiagnostics();
                        Diagnostics.Reset();
                }

                /// <summary>
                /// method to insert into the end of request list
                /// </summary>
                /// <param name="request"></param>
                public void InsertAtEnd(InterfaceRequest request)
                {
                        // Clearing next first makes the appended node the new tail, so a link left
                        // over from an earlier list is not dragged along. The request must not
                        // already be in this list. Appending the head A of the list A,B sets
                        // A.next to null and then to A itself, which loses B.
                        request.next = null;
                        if (_FirstRequest == null)
                            _FirstRequest = request;
                        else
                        {
                                // Walks from the head to the node whose next is null, so appending
                                // takes time in proportion to the length of the list.
                                InterfaceRequest temp = _FirstRequest;
                                while (true)
                                {
                                        if (temp.next == null)
                                                break;

                                        temp = temp.next;
                                }
                                temp.next = request;
                        }
                }

                /// <summary>
                /// Method to Insert Next on list
                /// </summary>
                /// <param name="request">Request to be inserted</param>
                public void InsertNext(InterfaceRequest request)
                {
                        // Places the request second, right after the head, not in front of it; on
                        // an empty list it becomes the head. For example, A,B,C with X added gives
                        // A,X,B,C.
                        if (_FirstRequest == null)
                        {
                                request.next = null;
                                _FirstRequest = request;
                        }
                        else
                        {
                                // The head stays first because it is the request the interface is
                                // working on. Process then removes that head, so the inserted copy
                                // moves up to first place.
                                request.next = _FirstRequest.next;
                                _FirstRequest.next = request;
                        }
                }

                /// <summary>
                /// Method to Remove Request from List
                /// </summary>
                /// <param name="request">Request to be removed</param>
                public void RemoveRequest(InterfaceRequest request)
                {
                        // Empty list, nothing to do
                        if (_FirstRequest == null)
                            return;

                        // Matches by reference, not by field values, and removes only the first
                        // node that is the same object. A request that is not in the list leaves
                        // the list unchanged, and a removed node keeps its next link.
                        if (_FirstRequest == request)
                        {
                            // Remove First
                            _FirstRequest = _FirstRequest.next;
                        }
                        else
                        {
                                InterfaceRequest temp = _FirstRequest;
                                while (true)
                                {
                                        if (temp.next == null)
                                                break; // We Have checked whole list

                                        // Looks one node ahead so that temp is the predecessor
                                        // whose next can be relinked past the match.
                                        if (temp.next == request)
                                        {
                                                // Found Entry in List, Remove it
                                                temp.next = temp.next.next;
                                                break;
                                        }

                                        temp = temp.next;
                                }
                        }
                }

                /// <summary>
                /// Methed to remove all request by slave from request List
                /// </summary>
                /// <param name="slave_to_remove">Slave to be deleted from Requests</param>
                public void RemoveSlave(byte slave_to_remove)
                {
                        // Matches on the slave field, so unlike RemoveRequest it also finds the
                        // copies that Process makes when it moves a request.
                        if (_FirstRequest == null)
                                return;
                        else
                        {
                                // Iterate Through List
                                InterfaceRequest temp = _FirstRequest;
                                InterfaceRequest ptemp = null;
                                // ptemp is the last node kept, and it stays put when temp is
                                // unlinked, so runs of matching nodes are all removed. For
                                // example, slaves 1,2,1 with slave_to_remove 1: the first node is
                                // dropped by moving the head, the second becomes ptemp, and the
                                // third is cut off by setting ptemp.next to null, leaving only the
                                // node for slave 2.
                                do
                                {
                                        if (temp.slave == slave_to_remove)
                                        { // Remove
                                                if (ptemp == null)
                                                {
                                                        _FirstRequest = temp.next;
                                                }
                                                else
                                                {
                                                        ptemp.next = temp.next;
                                                }
                                        
                                            temp = temp.next;
                                        }
                                        else
                                        {
                                                ptemp = temp;
                                                temp = temp.next;
                                        }
                                } while (temp != null);
                        }
                }

                /// <summary>
                /// Method to process requests (maintain a request list to ensure that none are missed)
                /// </summary>
                public void Process()
                {
                        // No Messages, abandon
                        if (_FirstRequest == null)
                            return;

                        // Until the interface is back in M_MB_IDLE, a call returns without
                        // changing the list or the counters, so Process can be polled at any rate.
                        if (_pelbemex_interface.GetMode() == Interface_Modes.M_MB_IDLE)
                        {
                                // R_MB_INIT at idle means no result is waiting, so the head goes
                                // out unchanged and nothing is counted.
                                if (_pelbemex_interface.GetStatus() == Interface_Returns.R_MB_INIT)     // Normal operation, send request
                                {
                                    _pelbemex_interface.SendRequest(_FirstRequest);
                                }
                                else    // Previous transaction completed, need to respond to results
                                {
                                        // Any other status is taken as the result of the
                                        // transaction for the current head.
                                        if (_pelbemex_interface.GetStatus() == Interface_Returns.R_MB_OK)
                                        {
                                                Diagnostics.GoodCommCount++;
                                                Diagnostics.BadInARowCount = 0;
                                                // A success clears attempt, so the request falls
                                                // through to the repeat or delete branches below and
                                                // never to the retry branches.
                                                _FirstRequest.attempt = 0;
                                        }
                                        else
                                        {
                                                Diagnostics.BadCommCount++;
                                                Diagnostics.BadInARowCount++;
                                                // attempt stops at 10 so the byte cannot wrap round
                                                // to 0. A request that keeps failing therefore stays
                                                // above 1 and keeps cycling to the tail.
                                                if (_FirstRequest.attempt < 10)
                                                {
                                                        _FirstRequest.attempt++;
                                                }

                                                if (Diagnostics.BadInARowCount > Diagnostics.BadInARowMax)
                                                    Diagnostics.BadInARowMax = Diagnostics.BadInARowCount;

                                                // The status picks one detail counter; any status
                                                // outside the four named codes lands in
                                                // UnknownErrorCount.
                                                if (_pelbemex_interface.GetStatus() == Interface_Returns.R_MB_TO)
                                                {
                                                        Diagnostics.TimeoutCount++;
                                                }
                                                else if (_pelbemex_interface.GetStatus() == Interface_Returns.R_MB_MM)
                                                {
                                                        Diagnostics.ReplyMismatchCount++;
                                                }
                                                else if (_pelbemex_interface.GetStatus() == Interface_Returns.R_MB_CRC)
                                                {
                                                        Diagnostics.CRCMismatchCount++;
                                                }
                                                else if (_pelbemex_interface.GetStatus() == Interface_Returns.R_MB_EX)
                                                {
                                                        Diagnostics.ExceptionCount++;
                                                }
                                                else
                                                {
                                                        Diagnostics.UnknownErrorCount++;
                                                }

                                        }

                                        // Result will be responded to, first run callback function
                                        uint callback_result = 0;

                                        // Callback function must have form uint X(uint arg) if it takes one argument
                                        if (_FirstRequest.onfinish != null)
                                            callback_result = _FirstRequest.onfinish(0);    // Argument can be even be struct if need be, cast to uint internally

                                        // But must ree what the callback made of our question 1==delete, 0== leave in list
                                        if (callback_result != 0)
                                        {
                                                // onfinish runs after failures as well as successes
                                                // and always gets 0 as its argument, and a null
                                                // onfinish counts as a 0 result. Any non-zero return
                                                // removes the request whatever its attempt count.
                                                RemoveRequest(_FirstRequest);
                                        } // Callback did what it was supposed to, we don't wnat to deal with message
                                        else if (_FirstRequest.attempt == 1)
                                        {
                                                // Callback didn'task want it removing, but its failed once so move it onto
                                                // start of list.
                                                InterfaceRequest NewItem = new InterfaceRequest(_FirstRequest);
                                                // A copy is needed because the original head is
                                                // still linked: InsertNext on the head itself would
                                                // point the head at itself. Inserting the copy
                                                // second and then removing the original makes the
                                                // copy the new head, so a first failure is retried
                                                // at once; for example, A(failed),B,C becomes
                                                // A',B,C.
                                                InsertNext(NewItem);
                                                RemoveRequest(_FirstRequest);
                                        }
                                        else if (_FirstRequest.attempt > 1)
                                        {
                                                // Callback didn't want it removing but it has failed, and it must be attempted ...
                                                // on retry count > 0 then move to end of list
                                                InterfaceRequest NewItem = new InterfaceRequest(_FirstRequest);
                                                // From the second failure on, the copy goes to the
                                                // tail so other requests get a turn: A(failed
                                                // twice),B,C becomes B,C,A'. The copy keeps its
                                                // attempt count, so its next failure takes this
                                                // branch again.
                                                InsertAtEnd(NewItem);
                                                RemoveRequest(_FirstRequest);
                                        }
                                        else if (_FirstRequest.repeat == true)
                                        {
                                                // Callback did'n want it removing, Everything OK, 
                                                // and its shoudl be repeated, move to end
                                                InterfaceRequest NewItem = new InterfaceRequest(_FirstRequest);
                                                NewItem.attempt = 0;
                                                // Successful repeating requests cycle to the tail,
                                                // which gives round-robin polling: A(repeat),B,C
                                                // becomes B,C,A'. Because copies replace the
                                                // original objects, a caller that kept the original
                                                // cannot remove it later with RemoveRequest, though
                                                // RemoveSlave still finds it.
                                                InsertAtEnd(NewItem);
                                                RemoveRequest(_FirstRequest);
                                        }
                                        else
                                        {
                                                // Repeat not up, so delete it
                                                RemoveRequest(_FirstRequest);
                                        }
                                        
                                        // Request after callback modificaitons
                                        if (_FirstRequest != null)
                                        {
                                                // The new head is sent in the same call, so one
                                                // Process call both handles a result and starts the
                                                // next transaction. If the list is now empty,
                                                // nothing is sent.
                                                _pelbemex_interface.SendRequest(_FirstRequest);
                                        }
                                }
                        }
                }

                /// <summary>
                /// Method to return the list size
                /// </summary>
                /// <returns>List Size</returns>
                public int SizeOfList()
                {
                        // Counts nodes by walking from the head, so the cost grows with the list;
                        // an empty list gives 0.
                        if (_FirstRequest == null)
                            return 0;
                        else
                        {
                            InterfaceRequest temp = _FirstRequest;
                            int result = 1;
                            while (true)
                            {
                                if (temp.next == null)
                                    return result;
                                else
                                {
                                    result++;
                                    temp = temp.next;
                                }
                            }
                        }
                }

                /// <summary>
                /// Method to print the List showing retries etc, for test/diagnostics only
                /// </summary>
                public void PrintList()
                {

                }

                /// <summary>
                /// Methed to clear the entire list
                /// </summary>
                public void ClearList()
                {
                        // Advances the head node by node until it is null, leaving the list empty;
                        // the detached nodes keep their next links.
                        if (_FirstRequest == null)
                            return;
                        else
                        {
                            do
                            {
                                InterfaceRequest local = _FirstRequest;
                                _FirstRequest = _FirstRequest.next;
                            } while (_FirstRequest != null);
                        }
                }

                /// <summary>
                /// Method to return the number of failed attempts in most recent request packet;
                /// <returns>Attempts</returns>
                /// </summary>
                public int FailCount()
                {
                    // Reads the head, so the list must not be empty: with _FirstRequest null this
                    // throws NullReferenceException. Process keeps attempt between 0 and 10.
                    return _FirstRequest.attempt;
                }
        }
}
