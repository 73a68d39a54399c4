/*
 * Turns one MessageChunk, which may hold several message contexts, into display properties and a
 * list of MessageContentWrapper items. The summary properties read the first name, the first
 * number, and the first context's time and text. ContentList walks every context, maps its
 * direction to a port and its content type to text, and drops repeats. The chunk is assigned
 * through MessagesInfo, which ignores null. PhoneName, PhoneNumber, IsDeleted and ContentList
 * check for a missing chunk, but CreateTime and ChatContent call into the chunk directly, so
 * MessagesInfo must be set before those two are read.
 */
using System;
using System.Collections.Generic;
using androidDataAnalysis;
using DeviceService;

namespace DeviceService
{
    public class MessagesInfoWrapper : BaseInfoWrapper
    {
        private MessageChunk m_MessageInfo = null;
        /// <summary>
        /// This same instance is reused by every ContentList read, which clears and refills it, so
        /// a list returned earlier changes on the next read.
        /// </summary>
        private List<MessageContentWrapper> m_contentList = new List<MessageContentWrapper>();

        public string PhoneName
        {
            get
            {
                string result = null;

                if (null != m_MessageInfo)
                {
                    // With a chunk but no names, the result stays null; with no chunk, it is an
                    // empty string.
                    if (m_MessageInfo.Names.Count > 0)
                    {
                        result = m_MessageInfo.Names[0];
                    }
                }
                else
                {
                    result = "";
                }

                return result;
            }
        }


        public string PhoneNumber
        {
            get
            {
                string _phoneNumber = null;

                if (null != m_MessageInfo)
                {
                    if (m_MessageInfo.Numbers.Count > 0)
                    {
                        _phoneNumber = m_MessageInfo.Numbers[0];
                        _phoneNumber = _phoneNumber.TrimEnd('\n', '\u0006');
                        return _phoneNumber;
                    }
                }
                else
                {
                    _phoneNumber = "";
                }

                return _phoneNumber;
            }
        }

        public ValueType CreateTime
        {
            get
            {
                // Context 0 supplies the conversation's time; with no contexts, a boxed default
                // DateTime is returned.
                if (m_MessageInfo.GetContextsCount() > 0)
                {
                    return m_MessageInfo.GetDatetime(0);
                }
                else
                {
                    return new DateTime();
                }
            }
        }

        public string ChatContent
        {
            get
            {
                // Returns the raw content of context 0 whatever its type, whereas ContentList
                // replaces non-text contexts with labels.
                if (m_MessageInfo.GetContextsCount() > 0u)
                {
                    return m_MessageInfo.GetMsgContext(0);
                }
                else
                {
                    return "";
                }
            }
        }

        public bool IsDeleted
        {
            get { 
                bool _isDeleted;
                if (null == m_MessageInfo)
                {
                    _isDeleted = false;
                }
                else
                {
                    _isDeleted = m_MessageInfo.IsDeleted;
                }
                return _isDeleted;
            }
        }

        public List<MessageContentWrapper> ContentList
        {
            get
            {
                // Without a chunk the getter returns null rather than an empty list, and the
                // cached list is left untouched.
                if (m_MessageInfo != null)
                {
                    bool isContained;
                    // GetContextsCount is unsigned, so it is cast to int for the loop, and each
                    // index is cast back to uint for the chunk calls.
                    int count = (int)m_MessageInfo.GetContextsCount();
                    m_contentList.Clear();
                    MessageContentWrapper _message;
                    for (int i = 0; i < count; i++)
                    {
                        _message = new MessageContentWrapper();
                        // TO maps to the sender port and FROM to the receiver port; any other
                        // direction leaves Port at MessageContentWrapper's own default.
                        if (m_MessageInfo.GetMsgDirectionType((uint)i) == tagMsgDirectionType.E_MSGDIRECTION_TO)
                        {
                            _message.Port = MessagePort.ENUM_MESSAGE_PORT_SENDER;
                        }
                        else if (m_MessageInfo.GetMsgDirectionType((uint)i) == tagMsgDirectionType.E_MSGDIRECTION_FROM)
                        {
                            _message.Port = MessagePort.ENUM_MESSAGE_PORT_RECEIVER;
                        }
                        // Only text contexts keep their content. Picture, audio, video,
                        // attachment, vCard and position contexts get a fixed label, and
                        // unrecognised types get " Unknown type!" including its leading space.
                        if (m_MessageInfo.GetMsgContextType((uint)i) == tagMsgContextType.E_MSGCONTEXT_TEXT)
                        {
                            _message.Text = m_MessageInfo.GetMsgContext((uint)i);
                        }
                        else if (m_MessageInfo.GetMsgContextType((uint)i) == tagMsgContextType.E_MSGCONTEXT_PICTURE)
                        {
                            _message.Text = "Picture";
                        }
                        else if (m_MessageInfo.GetMsgContextType((uint)i) == tagMsgContextType.E_MSGCONTEXT_AUDIO)
                        {
                            _message.Text = "Audio";
                        }
                        else if (m_MessageInfo.GetMsgContextType((uint)i) == tagMsgContextType.E_MSGCONTEXT_VIDEO)
                        {
                            _message.Text = "Video";
                        }
                        else if (m_MessageInfo.GetMsgContextType((uint)i) == tagMsgContextType.E_MSGCONTEXT_ATTACHMENTS)
                        {
                            _message.Text = "Attachment";
                        }
                        else if (m_MessageInfo.GetMsgContextType((uint)i) == tagMsgContextType.E_MSGCONTEXT_VCARD)
                        {
                            _message.Text = "Visiting card";
                        }
                        else if (m_MessageInfo.GetMsgContextType((uint)i) == tagMsgContextType.E_MSGCONTEXT_POSITION)
                        {
                            _message.Text = "Location";
                        }
                        else
                            _message.Text = " Unknown type!";

                        _message.CreateTime = m_MessageInfo.GetDatetime((uint)i);
                        // A linear scan over the entries kept so far drops a context when an
                        // earlier entry has CreateTime and Text equal by ==. For example, two
                        // "Picture" contexts with the same time produce one entry. This makes the
                        // loop quadratic in the number of contexts.
                        isContained = false;
                        foreach (MessageContentWrapper _inWrapper in m_contentList)
                        {
                            if (_inWrapper.CreateTime == _message.CreateTime && _inWrapper.Text == _message.Text)
                            {
                                isContained = true;
                                break;
                            }
                        }
                        if (!isContained)
                            m_contentList.Add(_message);
                    }

                    return m_contentList;
                }
                else
                    return null;
            }
        }


        public MessageChunk MessagesInfo
        {
            get { return m_MessageInfo; }
            set { 
                // A null assignment is ignored, so the wrapper cannot be cleared back to the
                // no-chunk state.
                if(null != value)
                    m_MessageInfo = value;
            }
        }
    }
}
